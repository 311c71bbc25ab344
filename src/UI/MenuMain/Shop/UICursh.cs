/*
 * Shop item for a rear weapon on a chain, equipped through PreferencesManager.curshAttach. Awake also
 * creates its BCursheAttach equip button. OnCheckPrices shows the owned look when
 * PreferencesManager.IsUnlockCursh answers true and the locked look otherwise. The buy click
 * charges the price through UnlockCursh, plays the buy animation and has the shop check every item
 * again; the attach click flips the equip state and does the same.
 */
using Calretro.Game.Preferences;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Элемент магазина: оружие сзади на цепи.
    /// </summary>
    public class UICursh : IUIUnit<BCursheAttach>
    {
        #region Public
        /// <summary>
        /// Событие покупки.
        /// </summary>
        public override void BClick()
        {
            PreferencesManager.instance.UnlockCursh(this);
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
            if(PreferencesManager.instance.IsUnlockCursh(this))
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
            bAttach = new BCursheAttach(transform);
        }
        #endregion
    }
}
