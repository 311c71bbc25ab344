/*
 * Switches surface particle effects on and off under the left and right sides of the vehicle. Each
 * Side wraps a child transform and the particle systems under it, keyed by child name and all
 * muted at construction. Every frame a downward ray from each side looks for an emitting surface,
 * whose StaticEmit component names the system to start. When the ray finds nothing, the running
 * system is stopped. OnStop mutes both sides and disables the component so Update no longer runs.
 */
using System.Collections.Generic;
using Calretro.Game.Enemy;
using UnityEngine;

namespace Calretro.Game.Car
{
    public class FallOutUnder : MonoBehaviour
    {
        /// <summary>
        /// Surfaces more than 10 units below a side marker are treated as absent.
        /// </summary>
        static private readonly float RAY_SIDE_EMIT_DISTANCE = 10;

        private Side sideLeft;
        private Side sideRight;
        

        public void OnStop()
        {
            if (sideLeft.Instance)
            {
                sideLeft.TurnOff();
            }
            if (sideRight.Instance)
            {
                sideRight.TurnOff();
            }
            this.enabled = false;
        }

	    public void Awake ()
	    {
	        sideLeft = new Side(this.transform.FindChild("side left"));
	        sideRight = new Side(this.transform.FindChild("side right"));
	    }

        public void Update ()
        {
            RaycastHit info;
            if (sideLeft.Instance)
            {
                if (Physics.Raycast(sideLeft.Instance.position, Vector3.down, out info, RAY_SIDE_EMIT_DISTANCE,
                    LayersManager.LAYER_MASK_ENVIRONMENT_EMIT))
                {
                    // A new effect starts only when nothing is currently emitting, so moving from
                    // one emitting surface straight onto another keeps the first effect running.
                    if (sideLeft.CurrentEmiter == null || !sideLeft.CurrentEmiter.enableEmission)
                    {
                        // The hit surface is expected to carry a StaticEmit, whose emitName must
                        // match a child name under the side marker.
                        var stat = info.transform.GetComponent<StaticEmit>();
                        sideLeft.EmissiOn(stat.emitName);
                    }
                }
                else if (sideLeft.CurrentEmiter != null && sideLeft.CurrentEmiter.enableEmission)
                {
                    sideLeft.TurnOff();
                }
            }
            
            if (sideRight.Instance)
            {
                if (Physics.Raycast(sideRight.Instance.position, Vector3.down, out info, RAY_SIDE_EMIT_DISTANCE,
                    LayersManager.LAYER_MASK_ENVIRONMENT_EMIT))
                {
                    if (sideRight.CurrentEmiter == null || !sideRight.CurrentEmiter.enableEmission)
                    {
                        var stat = info.transform.GetComponent<StaticEmit>();
                        sideRight.EmissiOn(stat.emitName);
                    }
                }
                else if (sideRight.CurrentEmiter != null && sideRight.CurrentEmiter.enableEmission)
                {
                    sideRight.TurnOff();
                }
            }
        }
    }

    
    /// <summary>
    /// Holds one side marker and its particle systems, with CurrentEmiter being the system that is
    /// on, or null when none is.
    /// </summary>
    class Side
    {
        public ParticleSystem CurrentEmiter { get; private set; }
        public Transform Instance { get; private set; }
        private Dictionary<string, ParticleSystem> elements = new Dictionary<string, ParticleSystem>();

        public Side(Transform side)
        {
            this.Instance = side;

            ParticleSystem part = null;
            // Iterating a Transform walks its direct children, so only immediate children of the
            // marker become selectable effects.
            foreach (Transform child in side)
            {
                part = child.particleSystem;
                if (part != null)
                {
                    // Child names act as keys, and two children sharing a name would make
                    // Dictionary.Add throw.
                    elements.Add(child.name, part);
                    part.enableEmission = false;
                }
            }
        }

        public void EmissiOn(string name)
        {
            ParticleSystem p;
            if (!elements.TryGetValue(name, out p))
            { return; }
            CurrentEmiter = p;
            CurrentEmiter.enableEmission = true;
        }

        public void TurnOff()
        {
            if (CurrentEmiter)
            {
                CurrentEmiter.enableEmission = false;
                // Clearing the reference lets Update see the side as idle and start an effect on
                // the next emitting surface.
                CurrentEmiter = null;
            }
        }
    }
}
