/*
 * Starts a fade-out by setting the Animator's "out" flag, then checks every frame until layer 0
 * reaches "On" and runs the stored callback once.
 */
using System;
using UnityEngine;

namespace Calretro.Game.UI
{
    public class UIFade : MonoBehaviour
    {
        Animator anim;
        Action eventOut;

        public void OnOut(Action eventOut)
        {
            // While a callback is pending, later calls are ignored, so only the first request's
            // action runs.
            if (this.eventOut == null)
            {
                this.eventOut = eventOut;
                anim.SetBool("out", true);
            }
        }

        public void Awake()
        {
            anim = GetComponent<Animator>();
        }

        public void Update()
        {
            if (eventOut != null)
            {
                if(anim.GetCurrentAnimatorStateInfo(0).IsName("On"))
                {
                    eventOut();
                    eventOut = null;
                }
            }
        }
    }
}
