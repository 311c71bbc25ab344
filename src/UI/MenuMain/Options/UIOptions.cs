/*
 * Shows and hides the options panel by setting the visible flag on its Animator, which Awake
 * caches from the same object; the transitions themselves are defined in the Animator.
 */
using UnityEngine;

namespace Calretro.Game.UI.MenuMain.Options
{
    /// <summary>
    /// UI Options.
    /// </summary>
    public class UIOptions : MonoBehaviour
    {
        Animator anim;
        /// <summary>
        /// Событие для показа опций.
        /// </summary>
        public void OnShow()
        {
            anim.SetBool("visible", true);
        }
        /// <summary>
        /// Событие для скрытия опций.
        /// </summary>
        public void OnHide()
        {
            anim.SetBool("visible", false);
        }
        /// <summary>
        /// Awake.
        /// </summary>
        public void Awake()
        {
            anim = GetComponent<Animator>();
        }
    }
}
