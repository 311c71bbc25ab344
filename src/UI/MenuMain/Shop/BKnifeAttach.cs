/*
 * Equip button for a UIKnife item. The equipped knife is remembered in
 * PreferencesManager.knifeAttach as the item's GameObject name parsed to an integer.
 */
using Calretro.Game.Preferences;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Кнопка атачена ножа.
    /// </summary>
    public class BKnifeAttach : IBAttach<UIKnife>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public BKnifeAttach(UnityEngine.Transform root) : base(root)
        {
        }
        /// <summary>
        /// Приаттачен ли.
        /// </summary>
        public override bool attach
        { 
            get
            {
                return PreferencesManager.instance.knifeAttach == int.Parse(unit.name);
            }
            set
            {
                if(value)
                {
                    // Setting true saves the id and updates this item's on, off and mounted views
                    // at once.
                    PreferencesManager.instance.knifeAttach = int.Parse(unit.name);
                    ShowAttached();
                }
                else
                {
                    // This check reads the getter, so the stored id is cleared only if it still
                    // names this item.
                    if(attach)
                    {
                        PreferencesManager.instance.knifeAttach = 0;
                    }
                    ShowDetached();
                }
            }
        }
    }
}
