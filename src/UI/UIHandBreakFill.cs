/*
 * Keeps one gauge reachable through a static property, exposes the fill of its child "refill"
 * image, and hides the gauge at start when handBreakAttach is zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.UI {
    public class UIHandBreakFill : MonoBehaviour {
        public static UIHandBreakFill instance { get; private set; }

        States states;

        Image img;

        public float fillValue { get { return img.fillAmount; } set { img.fillAmount = value; } }

        public void Awake() {
            if (instance == null) {
                instance = this;
            }
            else {
                // A duplicate destroys its own object right away and returns before the image
                // lookup, so only the first instance is used.
                DestroyImmediate(gameObject);
                return;
            }

            img = transform.FindChild("frame/refill").GetComponent<Image>();
        }

        public void Start() {
            if (Preferences.PreferencesManager.instance.handBreakAttach == 0) {
                gameObject.SetActive(false);
            }
        }
    }
}
