/*
 * Plays a persistent music track and fades it down, up, or down and then away, driven by a States
 * machine that Update ticks. Callers only record a requested direction with OnVolumeDown,
 * OnVolumeUp or OnVolumeDownAndDestroy. The running state coroutine reads that request on its next
 * step and switches to a fade state. Fades interpolate between silence and the volume the
 * AudioSource had in Awake, at a speed set by sensitivity. A copy in a newly loaded scene replaces
 * the existing instance only while that instance is fading out to be destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calretro.Game
{
    /// <summary>
    /// Менеджер музыки.
    /// </summary>
    public class SoundMusicManager : MonoBehaviour
    {
        /// <summary>
        /// Чувствительность.
        /// </summary>
        public float sensitivity = 1f;
        
        AudioSource music;
        /// <summary>
        /// Fade position, from 0 for silent to 1 for full backupVolume.
        /// </summary>
        float currentVolumeTime = 1f;
        /// <summary>
        /// Full volume, taken from the AudioSource in Awake and used as the top of every fade.
        /// </summary>
        float backupVolume;
        States states;
        VolumeDirection volumeDir;

        /// <summary>
        /// Instance.
        /// </summary>
        public static SoundMusicManager instance
        {
            get;
            private set;
        }
        /// <summary>
        /// Потухнуть в звуке.
        /// </summary>
        public void OnVolumeDown()
        {
            volumeDir = VolumeDirection.down;
        }
        /// <summary>
        /// Потухнуть в звуке и выключить.
        /// </summary>
        public void OnVolumeDownAndDestroy()
        {
            volumeDir = VolumeDirection.downAndDestroy;
        }
        /// <summary>
        /// Повысить в звуке.
        /// </summary>
        public void OnVolumeUp()
        {
            volumeDir = VolumeDirection.up;
        }
        /// <summary>
        /// Awake.
        /// </summary>
        public void Awake()
        {
            if(instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if(instance != this)
            {
                // The old instance keeps fading and then destroys itself, while this one becomes
                // the instance that survives the scene change.
                if(instance.volumeDir == VolumeDirection.downAndDestroy)
                {
                    instance = this;
                    DontDestroyOnLoad(gameObject);
                }
                else
                {
                    // The early return skips setting up music and states on the copy being
                    // removed.
                    Destroy(gameObject);
                    return;
                }
            }
            music = GetComponent<AudioSource>();

            currentVolumeTime = 1f;
            backupVolume = music.volume;
            
            states = new States(StIsUPAndPlay);
        }
        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            states.Update();
        }

        #region Private 
        enum VolumeDirection
        {
            done,
            up,
            down,
            downAndDestroy
        }
        /// <summary>
        /// Потухнуть
        /// </summary>
        void TurnDown()
        {
            // The volume is set from the position before it is lowered, and Mathf.Lerp clamps, so
            // a slightly negative position still gives silence. Example: backupVolume 0.8 at
            // position 0.5 gives 0.4.
            music.volume = Mathf.Lerp(0f, backupVolume, currentVolumeTime);
            if (currentVolumeTime > 0f)
                    currentVolumeTime -=  Time.deltaTime / sensitivity;
        }
        /// <summary>
        /// Включить в состояние UP.
        /// </summary>
        IEnumerator<bool> StIsUPAndPlay()
        {
            // This state's body runs on the first Update, so it also clears any direction
            // requested before then.
            music.Play();
            music.volume = backupVolume;
            currentVolumeTime = 1f;
            volumeDir = VolumeDirection.done;
            // After one step it queues StIsUP and ends, so the machine switches on the following
            // Update.
            yield return true;
            states.SetState(StIsUP);
        }
        /// <summary>
        /// Состояние Up.
        /// </summary>
        IEnumerator<bool> StIsUP()
        {
            while(true)
            {
                // Only down requests are handled here; an up request made while already playing
                // stays recorded but does nothing.
                if(volumeDir == VolumeDirection.down)
                {
                    states.SetState(StTurnDown);
                    break;
                }

                if(volumeDir == VolumeDirection.downAndDestroy)
                {
                    states.SetState(StTurnDownAndDestroy);
                    break;
                }
                yield return true;
            }
        }
        /// <summary>
        /// Состояние Down.
        /// </summary>
        IEnumerator<bool> StIsDown()
        {
            while(true)
            {
                if(volumeDir == VolumeDirection.up)
                {
                    states.SetState(StTurnUp);
                    break;
                }

                if(volumeDir == VolumeDirection.downAndDestroy)
                {
                    states.SetState(StTurnDownAndDestroy);
                    break;
                }

                yield return true;
            }
        }
        /// <summary>
        /// Повысить.
        /// </summary>
        IEnumerator<bool> StTurnUp()
        {
            // The fade always starts from silence, because only StIsDown leads here.
            currentVolumeTime = 0f;
            music.Play();
            while(true)
            {
                if(currentVolumeTime >= 1f)
                {
                    states.SetState(StIsUP);
                    break;
                }
                music.volume = Mathf.Lerp(0f, backupVolume, currentVolumeTime);
                currentVolumeTime = Mathf.Clamp(currentVolumeTime + Time.deltaTime / sensitivity, 0f, 1f);
                yield return true;
            }
            // This runs after the break in the same step, so a request made during the fade is
            // cleared when the fade finishes.
            volumeDir = VolumeDirection.done;
        }
        /// <summary>
        /// Потухинуть.
        /// </summary>
        IEnumerator<bool> StTurnDown()
        {
            while(true)
            {
                if(currentVolumeTime <= 0f)
                {
                    states.SetState(StIsDown);
                    break;
                }
                
                TurnDown();

                yield return true;
            }

            // The track is paused rather than stopped, and volumeDir is reset so StIsDown waits
            // for a new OnVolumeUp or OnVolumeDownAndDestroy.
            volumeDir = VolumeDirection.done;
            currentVolumeTime = 0f;
            music.Pause();
        }
        /// <summary>
        /// Потухинуть и уничтожить.
        /// </summary>
        IEnumerator<bool> StTurnDownAndDestroy()
        {
            while(true)
            {
                if(currentVolumeTime <= 0f)
                {
                    states.SetState(StIsDown);
                    break;
                }
                
                TurnDown();

                yield return true;
            }

            // volumeDir is left at downAndDestroy, which lets a manager in the next scene take
            // over in its Awake.
            currentVolumeTime = 0f;
            music.Stop();
            Destroy(gameObject);
        }

        #endregion
    }
}
