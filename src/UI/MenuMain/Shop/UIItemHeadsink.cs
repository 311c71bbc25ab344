/*
 * Shop item for the heatsink, which shortens the gun's pause. Its bought state is the
 * isUnlockHeadsink preference that the base's OnCheckPrices already reads. The buy click charges
 * the price through PreferencesManager.UnlockHeatsink, plays the buy animation and has the shop
 * check every item again.
 */
using Calretro.Game.Preferences;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Элемент магазина: радиатор.
    /// </summary>
    public class UIItemHeadsink : IUIUnitItem
    {
        #region Public
        /// <summary>
        /// Событие покупки.
        /// </summary>
        public void BClick()
        {
            PreferencesManager.instance.UnlockHeatsink(this);
            StartCoroutine(BuyShow());
            GetComponentInParent<UIShop>().OnCheckAll();
        }
        #endregion
    }
}
