/*
 * Marks the start panel of the main menu, the "Menu_Start" child that MenuTransitions looks up. It
 * holds the level buttons and has no behaviour of its own.
 */
using UnityEngine;

namespace Calretro.Game.UI.MenuMain.Start
{
    /// <summary>
    /// Стартовая панель меню.
    /// </summary>
    public class UIStart : MonoBehaviour
    {
    }
}
