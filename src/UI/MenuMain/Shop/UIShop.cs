/*
 * The shop panel of the main menu. OnShow and OnHide set the visible flag on its Animator, as
 * UIOptions does. OnCheckAll has every active item below it check its price and, for items that
 * can be equipped, its attach button again, so that all items stay true to the coins and the
 * equipped ids after a purchase or an equip.
 */
using UnityEngine;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Магазин.
    /// </summary>
    public class UIShop : MonoBehaviour
    {
        Animator anim;
        #region Public
        /// <summary>
        /// Событие для показа магазина.
        /// </summary>
        public void OnShow()
        {
            anim.SetBool("visible", true);
        }
        /// <summary>
        /// Событие для скрытия магазина.
        /// </summary>
        public void OnHide()
        {
            anim.SetBool("visible", false);
        }
        /// <summary>
        /// Проверить все элементы магазина.
        /// </summary>
        public void OnCheckAll()
        {
            CheckUnits<BAttach>();
            CheckUnits<BCursheAttach>();
            CheckUnits<BHandBreak>();
            CheckUnits<BKnifeAttach>();
            foreach(IUIUnitItem item in GetComponentsInChildren<IUIUnitItem>())
            {
                item.OnCheckPrices();
            }
        }
        #endregion
        #region Unity
        /// <summary>
        /// Awake.
        /// </summary>
        public void Awake()
        {
            anim = GetComponent<Animator>();
        }
        #endregion
        /// <summary>
        /// Проверить элементы одного вида.
        /// </summary>
        void CheckUnits<T>() where T : IIBAttach
        {
            // Only active items are found, so an item whose Awake has not run yet is skipped.
            foreach(IUIUnit<T> unit in GetComponentsInChildren<IUIUnit<T>>())
            {
                unit.OnCheckPrices();
                unit.OnCheckAttach();
            }
        }
    }
}
