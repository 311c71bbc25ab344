/*
 * Shop item whose bought state is the isUnlockHeadsink preference. Awake finds its children and
 * hides the buy button and got_it, then Start writes the price and runs OnCheckPrices. Subclasses
 * can override both OnCheckPrices and Awake.
 */
using System.Collections;
using Calretro.Game.Preferences;
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// UI для элемента магазина.
    /// </summary>
    public class IUIUnitItem : MonoBehaviour
    {
        /// <summary>
        /// Цена.
        /// </summary>
        public int price = 1;
        #region Protected
        /// <summary>
        /// Кнопка покупки.
        /// </summary>
        protected Button bBuy;
        /// <summary>
        /// Уже приобретено.
        /// </summary>
        protected GameObject gotIt;
        Text txtPrice;
        GameObject buyShow;
        #endregion
        #region Public
        /// <summary>
        /// Проверить цены.
        /// </summary>
        public virtual void OnCheckPrices()
        {
            // Once unlocked, the buy button is hidden and got_it is shown regardless of coins.
            if(PreferencesManager.instance.isUnlockHeadsink)
            {
                bBuy.gameObject.SetActive(false);
                gotIt.SetActive(true);
            }
            else
            {
                // While still locked, the buy button is shown only if price is at most coinsCount.
                if(bBuy == null)
                    return;
                if(price <= PreferencesManager.instance.coinsCount)
                    bBuy.gameObject.SetActive(true);
                else
                    bBuy.gameObject.SetActive(false);
            }
        }
        #endregion
        #region Unity
        /// <summary>
        /// Awake.
        /// </summary>
        public virtual void Awake()
        {
            txtPrice = transform.FindChild("price").GetComponent<Text>();
            bBuy = transform.FindChild("b_buy").GetComponent<Button>();
            gotIt = transform.FindChild("got_it").gameObject;
            buyShow = transform.FindChild("buy_anim").gameObject;
            bBuy.gameObject.SetActive(false);
            gotIt.SetActive(false);
        }
        /// <summary>
        /// Инициализация.
        /// </summary>
        public void Start()
        {
            // Start runs after every Awake, so the children cached there are ready.
            txtPrice.text = price.ToString() + " c";
            OnCheckPrices();
        }
        #endregion
        #region Protected
        /// <summary>
        /// Покупка.
        /// </summary>
        protected IEnumerator BuyShow()
        {
            // Runs only through StartCoroutine; buy_anim is shown for one second.
            buyShow.SetActive(true);
            yield return new WaitForSeconds(1f);
            buyShow.SetActive(false);
        }
        #endregion
    }
}
