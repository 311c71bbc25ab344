/*
 * Shop item for extra ammunition. Its bought state is PreferencesManager.IsUnlockI for this item.
 * The buy click charges the price through UnlockI, adds the bonus fraction to iIncluded, which
 * raises the equipped gun's ammo at the start of a level, plays the buy animation and has the shop
 * check every item again.
 */
using Calretro.Game.Preferences;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Элемент магазина: патроны.
    /// </summary>
    public class UIItem : IUIUnitItem
    {
        /// <summary>
        /// Бонус к патронам, доля от запаса оружия.
        /// </summary>
        public float bonus = 0.25f;
        #region Public
        /// <summary>
        /// Событие покупки.
        /// </summary>
        public void BClick()
        {
            PreferencesManager.instance.UnlockI(this);
            // The iIncluded setter adds to the stored value, so a plain assignment adds the bonus:
            // 0.25 stored and a bonus of 0.25 give 0.5.
            PreferencesManager.instance.iIncluded = bonus;
            StartCoroutine(BuyShow());
            GetComponentInParent<UIShop>().OnCheckAll();
        }
        /// <summary>
        /// Проверить цены.
        /// </summary>
        public override void OnCheckPrices()
        {
            if(PreferencesManager.instance.IsUnlockI(this))
            {
                bBuy.gameObject.SetActive(false);
                gotIt.SetActive(true);
            }
            else
            {
                if(price <= PreferencesManager.instance.coinsCount)
                    bBuy.gameObject.SetActive(true);
                else
                    bBuy.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
