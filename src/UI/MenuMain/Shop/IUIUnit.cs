/*
 * Base for a shop item that can be bought and then equipped through a T button. Awake finds the
 * buy button, price text, got_it and buy_anim children, and hides the buy button and got_it. Start
 * writes the price and calls OnCheckPrices, which the subclass supplies. ShowBuy and ShowLock
 * switch the item between its owned and not-owned looks.
 */
using System.Collections;
using Calretro.Game.Preferences;
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Элемент магазина.
    /// </summary>
    public abstract class IUIUnit<T> : MonoBehaviour where T : IIBAttach
    {
        /// <summary>
        /// Цена.
        /// </summary>
        public int price = 1;
        Button bBuy;
        /// <summary>
        /// This field is not assigned here; ShowBuy and ShowLock skip it while it is null.
        /// </summary>
        protected T bAttach;
        Text txtPrice;
        GameObject gotIt, buyShow;
        #region Public
        
        public abstract void BClick();
        public abstract void AClick();
        public abstract void OnCheckAttach();
        public abstract void OnCheckPrices();
        #endregion
        #region Unity
        /// <summary>
        /// Awake.
        /// </summary>
        public virtual void Awake()
        {
            bBuy = transform.FindChild("b_buy").GetComponent<Button>();
            txtPrice = transform.FindChild("price").GetComponent<Text>();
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
            // Example: a price of 25 is shown as 25 c.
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
            // Runs only through StartCoroutine; the buy_anim child stays visible for one second.
            buyShow.SetActive(true);
            yield return new WaitForSeconds(1f);
            buyShow.SetActive(false);
        }
        /// <summary>
        /// Показать покупку.
        /// </summary>
        protected void ShowBuy()
        {
            if(bBuy != null)
                bBuy.gameObject.SetActive(false);
            if(bAttach != null)
                bAttach.active = true;
            if(gotIt != null)
                gotIt.SetActive(true);
        }
        /// <summary>
        /// Показать надпись, что не хватает.
        /// </summary>
        protected void ShowLock()
        {
            if(gotIt != null)
                gotIt.SetActive(false);
            if(bAttach != null)
                bAttach.active = false;
            if(bBuy != null)
            {
                // The buy button appears only when the player can afford the item: with price 5 it
                // shows at 5 coins and is hidden at 4.
                if(price <= PreferencesManager.instance.coinsCount)
                    bBuy.gameObject.SetActive(true);
                else
                    bBuy.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
