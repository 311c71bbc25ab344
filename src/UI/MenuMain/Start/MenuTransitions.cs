/*
 * Coordinates the main menu: it opens the shop and options panels and runs a screen fade before a
 * callback. FadeOut sets the fade Animator's out flag and stores the callback. Update polls the
 * Animator each frame and runs the callback once layer 0 reaches the On state. The instance
 * belongs to one scene and is not kept across loads.
 */
using System;
using Calretro.Game.UI.MenuMain.Options;
using Calretro.Game.UI.MenuMain.Shop;
using UnityEngine;

namespace Calretro.Game.UI.MenuMain.Start
{
    /// <summary>
    /// Меню транзиций.
    /// </summary>
    public class MenuTransitions : MonoBehaviour
    {
        UIStart start;
        UIShop shop;
        UIOptions options;
        Animator fade;
        Action fadeEvt;
        /// <summary>
        /// Instance.
        /// </summary>
        public static MenuTransitions instance
        {
            get;
            private set;
        }
        /// <summary>
        /// Затемняется ли экран.
        /// </summary>
        public bool isFadeOut
        {
            get
            {
                // True from FadeOut until the callback has run; passing a null callback leaves it
                // false, and nothing runs later.
                return fadeEvt != null;
            }
        }
        /// <summary>
        /// Awake.
        /// </summary>
        public void Awake()
        {
            if(instance == null)
            {
                instance = this;
            }
            else if(instance != this)
            {
                Destroy(gameObject);
            }
        }
        /// <summary>
        /// Start.
        /// </summary>
        public void Start()
        {
            start = transform.FindChild("Menu_Start").GetComponent<UIStart>();
            shop = transform.FindChild("Shop").GetComponent<UIShop>();
            options = transform.FindChild("Options").GetComponent<UIOptions>();
            fade = transform.FindChild("Fade_menu").GetComponent<Animator>();
            fadeEvt = null;
        }
        /// <summary>
        /// Update.
        /// </summary>
        public void Update()
        {
            if(fadeEvt != null)
            {
                // The callback waits until the fade animation is in its On state, so it never runs
                // before that state is reached.
                if(fade.GetCurrentAnimatorStateInfo(0).IsName("On"))
                {
                    fadeEvt();
                    fadeEvt = null;
                }
            }
        }
        /// <summary>
        /// Перейти в магазин.
        /// </summary>
        public void GotoShop()
        {
            shop.OnShow();
        }
        /// <summary>
        /// Перейти в опции.
        /// </summary>
        public void GotoOptions()
        {
            options.OnShow();
        }
        /// <summary>
        /// Затемнить экран.
        /// </summary>
        public void FadeOut(Action evt)
        {
            fade.SetBool("out", true);
            // A second call before the fade finishes replaces the pending callback, so only the
            // last one runs.
            fadeEvt = evt;
        }
    }
}
