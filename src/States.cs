/*
 * Runs one state at a time as an IEnumerator<bool>, stepping it once each time its owner calls
 * Update. A state keeps running while it yields true. When it yields false or finishes, the state
 * queued with SetState starts, or the machine stops if nothing was queued. The marker and storage
 * dictionaries let states share flags and objects by string key; reading a missing key returns
 * false or null. Equality and the == operator compare which state method is currently running.
 */
using System.Collections;
using System.Collections.Generic;

namespace Calretro.Game
{
    /// <summary>
    /// Состояния.
    /// </summary>
    public class States
    {
        /// <summary>
        /// Делегат состояния.
        /// </summary>
        public delegate IEnumerator<bool> StateMethod();

        /// <summary>
        /// Конструктор.
        /// </summary>
        public States(StateMethod method)
        {
            // The first state's enumerator is created at once, but its body only runs on the first
            // Update.
            SetState(method);
        }

        /// <summary>
        /// Установить маркер.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="val">Значение.</param>
        public void SetMarkerBool(string key, bool val)
        {
            try
            {
                markerBool[key] = val;
            }
            catch(KeyNotFoundException)
            {
                markerBool.Add(key, val);
            }
        }
        /// <summary>
        /// Получить значение маркера.
        /// </summary>
        /// <returns><c>true</c>, если значение установлено в true, <c>false</c> иначе.</returns>
        /// <param name="key">Ключ.</param>
        public bool GetMarkerBool(string key)
        {
            // A missing key is added with false, so later reads find it.
            bool ret = false;
            try
            {
                ret = markerBool[key];
            }
            catch(KeyNotFoundException)
            {
                markerBool.Add(key, false);
            }
            return ret;
        }
        /// <summary>
        /// Получить значение маркера и очистить значение по ключу.
        /// </summary>
        /// <returns><c>true</c>, если значение установлено в true, <c>false</c> иначе.</returns>
        /// <param name="key">Ключ.</param>
        public bool GetMarkerBoolAndClean(string key)
        {
            bool ret = false;
            try
            {
                ret = markerBool[key];
                // Reading also clears the flag, so a flag that is set once is seen by only one
                // GetMarkerBoolAndClean call.
                markerBool[key] = false;
            }
            catch(KeyNotFoundException)
            {
                markerBool.Add(key, false);
            }
            return ret;
        }

        /// <summary>
        /// Положить объёкт в хранилище.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="obj">Объект.</param>
        public void SetStorage(string key, object obj)
        {
            try
            {
                storage[key] = obj;
            }
            catch(KeyNotFoundException)
            {
                storage.Add(key, obj);
            }
        }
        /// <summary>
        /// Получить объект из хранилища по ключу.
        /// </summary>
        /// <param name="key">Ключ.</param>
        public object GetStorage(string key)
        {
            object ret = null;
            try
            {
                ret = storage[key];
            }
            catch(KeyNotFoundException)
            {
                storage.Add(key, null);
            }
            return ret;
        }
        /// <summary>
        /// Получить и очистить объект из хранилища по ключу.
        /// </summary>
        /// <param name="key">Ключ.</param>
        public object GetStorageAndClean(string key)
        {
            object ret = null;
            try
            {
                ret = storage[key];
                storage[key] = null;
            }
            catch(KeyNotFoundException)
            {
                storage.Add(key, null);
            }
            return ret;
        }

        /// <summary>
        /// Установить новое состояние.
        /// </summary>
        /// <param name="newState">Новое состояние.</param>
        public void SetState(StateMethod newState)
        {
            // While a state is running, the new one is only queued; if SetState is called twice
            // before the switch, the last call wins.
            this.newState = newState;
            if(enumState == null)
            {
                // With nothing running, as in the constructor or after the machine stopped, the
                // new state starts immediately.
                enumState = newState();
                currentState = newState;
                this.newState = null;
            }
        }
        /// <summary>
        /// Update.
        /// </summary>
        public void Update()
        {
            // A state that calls SetState and then breaks ends on this same MoveNext, so the
            // switch happens in this call; the new enumerator's body first runs on the next
            // Update.
            if(enumState != null)
                if(!enumState.MoveNext() || !enumState.Current)
                {
                    // With no queued state, enumState and currentState become null, and later
                    // Update calls do nothing until SetState is called.
                    enumState = (newState != null)?newState():null;
                    currentState = newState;
                    newState = null;
                }
        }
        public override bool Equals(System.Object obj)
        {
            if (obj == null)
                return false;

            States s = obj as States;
            if ((System.Object)s == null)
                return false;

            // Delegates are equal when they point to the same method on the same target, so two
            // machines compare equal while running the same state of the same object.
            return currentState == s.currentState;
        }
        
        public bool Equals(States s)
        {
            if ((object)s == null)
                return false;

            return currentState == s.currentState;
        }
        
        public override int GetHashCode()
        {
            // Hashes the running state, as Equals compares it.
            return currentState == null ? 0 : currentState.GetHashCode();
        }

        /// <summary>
        /// Gives true for any non-null instance, whether or not a state is running.
        /// </summary>
        public static implicit operator bool(States s)
        {
            return !((object)s == null);
        }

        /// <summary>
        /// Lets callers write states == SomeState to test the running state. A null method always
        /// gives false, and a state that is queued but not yet started does not count.
        /// </summary>
        public static bool operator ==(States s, StateMethod m)
        {
            if(m == null || (object)s == null)
                return false;

            return s.currentState == m;
        }

        public static bool operator !=(States s, StateMethod m)
        {
            if((object)s == null || m == null)
                return true;

            return s.currentState != m;
        }


        IEnumerator<bool> enumState;
        StateMethod newState, currentState;
        Dictionary<string, bool> markerBool = new Dictionary<string, bool>();
        Dictionary<string, System.Object> storage = new Dictionary<string, System.Object>();
    }
}
