/*
 * Equip button for a gun item. The equipped gun is kept as an integer id in
 * PreferencesManager.gAttach, and each item's id is its GameObject name parsed as an integer.
 */
using Calretro.Game.Preferences;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Кнопка приатачивания.
    /// </summary>
    public class BAttach : IBAttach<UIGun>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public BAttach(UnityEngine.Transform root) : base(root)
        {
        }
        /// <summary>
        /// Приаттачен ли.
        /// </summary>
        public override bool attach
        { 
            get
            {
                // int.Parse throws FormatException if the item's name is not an integer.
                return PreferencesManager.instance.gAttach == int.Parse(unit.name);
            }
            set
            {
                if(value)
                {
                    PreferencesManager.instance.gAttach = int.Parse(unit.name);
                    ShowAttached();
                }
                else
                {
                    // Only the equipped item clears the id to 0; detaching any other item leaves
                    // the current choice.
                    if(attach)
                    {
                        PreferencesManager.instance.gAttach = 0;
                    }
                    ShowDetached();
                }
            }
        }
    }
}
