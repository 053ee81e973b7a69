/*
 * Marks a renderer for outlining by registering itself with every OutlineEffect found on the
 * cameras when enabled, and removing itself when disabled. The color, layer and material fields
 * are left for the effect to read or fill; ExecuteInEditMode makes this registration happen in the
 * editor too.
 */
using System.Linq;
using UnityEngine;
using System.Diagnostics;

namespace cakeslice
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Renderer))]
    public class Outline : MonoBehaviour
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Renderer _renderer;

        public Renderer Renderer
        {
            get { return _renderer; }
            private set { _renderer = value; }
        }

        public int color = 0;

        [HideInInspector]
        public int originalLayer;

        [HideInInspector]
        public Material[] originalMaterials;

        public bool eraseRenderer = false;

        void Awake()
        {
            Renderer = GetComponent<Renderer>();
        }

        void OnEnable()
        {
            // Only cameras that are enabled at this moment and carry an OutlineEffect receive this
            // outline.
            foreach (var e in Camera.allCameras.AsEnumerable().Select(c => c.GetComponent<OutlineEffect>()).Where(e => e != null))
                e.AddOutline(this);
        }

        void OnDisable()
        {
            foreach (var e in Camera.allCameras.AsEnumerable().Select(c => c.GetComponent<OutlineEffect>()).Where(e => e != null))
                e.RemoveOutline(this);
        }
    }
}
