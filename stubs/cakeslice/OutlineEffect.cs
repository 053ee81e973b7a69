// Stand-in for the camera effect that draws outlines (a renderer, not rebuilt): it keeps the set of
// outlines it would draw, so the host can show which objects are outlined.
using System.Collections.Generic;
using UnityEngine;

namespace cakeslice
{
    public class OutlineEffect : MonoBehaviour
    {
        public readonly HashSet<Outline> outlines = new HashSet<Outline>();

        public void AddOutline(Outline outline)
        {
            outlines.Add(outline);
        }

        public void RemoveOutline(Outline outline)
        {
            outlines.Remove(outline);
        }
    }
}
