// Stand-in for Unity's LookAtConstraint: turns its object toward the first source each frame.
using System.Collections.Generic;

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform;
        public float weight;
    }

    public class LookAtConstraint : Behaviour
    {
        public bool constraintActive;
        public Vector3 rotationOffset;
        public float roll;
        public List<ConstraintSource> sources = new List<ConstraintSource>();

        public int sourceCount => sources.Count;
        public int AddSource(ConstraintSource source) { sources.Add(source); return sources.Count - 1; }
        public ConstraintSource GetSource(int index) => sources[index];
        public void SetSource(int index, ConstraintSource source) => sources[index] = source;

        void Update()
        {
            if (!constraintActive || sources.Count == 0 || !sources[0].sourceTransform) return;
            // Only the first source counts and weights and roll are ignored, unlike Unity, which
            // blends all weighted sources.
            transform.LookAt(sources[0].sourceTransform.position);
            transform.rotation = transform.rotation * Quaternion.Euler(rotationOffset);
        }
    }
}
