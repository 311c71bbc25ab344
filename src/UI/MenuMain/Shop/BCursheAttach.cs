/*
 * Equip button for a UICursh item. It stores the equipped item's id in
 * PreferencesManager.curshAttach, and that id is the item GameObject's name read as an integer.
 */
using Calretro.Game.Preferences;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Кнопка атачена кошечки.
    /// </summary>
    public class BCursheAttach : IBAttach<UICursh>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public BCursheAttach(UnityEngine.Transform root) : base(root)
        {
        }
        /// <summary>
        /// Приаттачен ли.
        /// </summary>
        public override bool attach
        { 
            get
            {
                return PreferencesManager.instance.curshAttach == int.Parse(unit.name);
            }
            set
            {
                if(value)
                {
                    // This overwrites whichever item was equipped; other items' buttons are not
                    // refreshed by this setter.
                    PreferencesManager.instance.curshAttach = int.Parse(unit.name);
                    ShowAttached();
                }
                else
                {
                    // Example: with curshAttach 3, detaching item 5 leaves 3 and only shows item 5
                    // as detached.
                    if(attach)
                    {
                        PreferencesManager.instance.curshAttach = 0;
                    }
                    ShowDetached();
                }
            }
        }
    }
}
