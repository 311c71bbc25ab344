/*
 * Equip button for a UIHandBreak item. The equipped item's id, which is its GameObject name as an
 * integer, is saved in PreferencesManager.handBreakAttach.
 */
using Calretro.Game.Preferences;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Кнопка атачена ручника.
    /// </summary>
    public class BHandBreak : IBAttach<UIHandBreak>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public BHandBreak(UnityEngine.Transform root) : base(root)
        {
        }
        /// <summary>
        /// Приаттачен ли.
        /// </summary>
        public override bool attach
        { 
            get
            {
                // True only when the stored id equals this item's number, so at most one item
                // reads as equipped.
                return PreferencesManager.instance.handBreakAttach == int.Parse(unit.name);
            }
            set
            {
                if(value)
                {
                    PreferencesManager.instance.handBreakAttach = int.Parse(unit.name);
                    ShowAttached();
                }
                else
                {
                    if(attach)
                    {
                        // 0 is written as the no-item value when the equipped item is detached.
                        PreferencesManager.instance.handBreakAttach = 0;
                    }
                    ShowDetached();
                }
            }
        }
    }
}
