/*
 * Shared base for shop equip buttons. The constructor finds the b_attach button under an item's
 * transform, its on and off children and the t_mounted marker beside it, and starts in the
 * detached look. Subclasses supply attach, which reads and writes the equipped id, while
 * ShowAttached and ShowDetached only change what is visible. The item component and the shop are
 * found by walking up from the button.
 */
using Calretro.Game.Preferences;
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.UI.MenuMain.Shop
{
    /// <summary>
    /// Интерфейс кнопку attach.
    /// </summary>
    public interface IIBAttach
    {
        /// <summary>
        /// Приаттачен ли.
        /// </summary>
        bool attach { get; set; }
        /// <summary>
        /// Делает кнопку активной.
        /// </summary>
        bool active { get; set; }
    }
    /// <summary>
    /// Бар аттача.
    /// </summary>
    public abstract class IBAttach<T> : IIBAttach where T : MonoBehaviour
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public IBAttach(Transform root)
        {
            // The button's parent must be the item that carries T, since unit and t_mounted are
            // both looked up there.
            button = root.FindChild("b_attach").GetComponent<Button>();
            on = button.transform.FindChild("on").gameObject;
            off = button.transform.FindChild("off").gameObject;
            mounted = button.transform.parent.FindChild("t_mounted").gameObject;
            ShowDetached();
        }
        #region Public
        /// <summary>
        /// Приаттачен ли.
        /// </summary>
        public abstract bool attach 
        { 
            get;
            set; 
        }
        /// <summary>
        /// Делает кнопку активной.
        /// </summary>
        public bool active 
        { 
            get
            {
                return button.gameObject.activeSelf;
            }
            set
            {
                // The look is refreshed from the stored preference before the button is shown or
                // hidden.
                if(attach)
                    ShowAttached();
                else
                    ShowDetached();
                button.gameObject.SetActive(value);
            }
        }
        /// <summary>
        /// Магазин.
        /// </summary>
        public UIShop shop
        {
            get
            {
                // The UIShop must sit exactly five parents above the button; otherwise
                // GetComponent returns null.
                Transform root = button.transform.parent.parent.parent.parent.parent;
                return root.GetComponent<UIShop>();
            }
        }
        #endregion
        #region Protected
        protected T unit
        {
            get
            {
                return button.transform.parent.GetComponent<T>();
            }
        }
        /// <summary>
        /// Показывает что всё приаттачено.
        /// </summary>
        protected void ShowAttached()
        {
            // The attached state shows off and t_mounted and hides on; ShowDetached is the exact
            // reverse.
            off.SetActive(true);
            on.SetActive(false);
            mounted.SetActive(true);
        }
        /// <summary>
        /// Показывает что нет аттача.
        /// </summary>
        protected void ShowDetached()
        {
            on.SetActive(true);
            off.SetActive(false);
            mounted.SetActive(false);
        }
        #endregion
        Button button;
        GameObject on, off, mounted;
    }
}
