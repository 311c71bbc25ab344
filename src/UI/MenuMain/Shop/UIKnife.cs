/*
 * Shop item for a knife, equipped through PreferencesManager.knifeAttach. Awake also creates its
 * BKnifeAttach equip button. OnCheckPrices shows the owned look when
 * PreferencesManager.IsUnlockKnife answers true and the locked look otherwise. The buy click
 * charges the price through UnlockKnife, plays the buy animation and has the shop check every item
 * again; the attach click flips the equip state and does the same.
 */
using Calretro.Game.Preferences;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Элемент магазина: нож.
    /// </summary>
    public class UIKnife : IUIUnit<BKnifeAttach>
    {
        #region Public
        /// <summary>
        /// Событие покупки.
        /// </summary>
        public override void BClick()
        {
            PreferencesManager.instance.UnlockKnife(this);
            StartCoroutine(BuyShow());
            bAttach.shop.OnCheckAll();
        }
        /// <summary>
        /// Событие аттача.
        /// </summary>
        public override void AClick()
        {
            // Equipping this item replaces the stored id, and the shop check then shows the item
            // equipped before as detached.
            bAttach.attach = !bAttach.attach;
            bAttach.shop.OnCheckAll();
        }
        /// <summary>
        /// Проверить аттач.
        /// </summary>
        public override void OnCheckAttach()
        {
            // The active setter redraws the attach look from the stored id and keeps the button
            // shown or hidden as it is.
            bAttach.active = bAttach.active;
        }
        /// <summary>
        /// Проверить цены.
        /// </summary>
        public override void OnCheckPrices()
        {
            if(PreferencesManager.instance.IsUnlockKnife(this))
                ShowBuy();
            else
                ShowLock();
        }
        #endregion
        #region Unity
        /// <summary>
        /// Awake.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            bAttach = new BKnifeAttach(transform);
        }
        #endregion
    }
}
