// Stand-in for Unity's Animator: named states over a 1 s placeholder clip, advanced each frame.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public string name;
        public float normalizedTime;
        /// <summary>
        /// Only an exact state name matches here, while Unity's IsName also accepts the
        /// layer-qualified path.
        /// </summary>
        public bool IsName(string stateName) { return stateName == name; }
    }

    public class Animator : Behaviour
    {
        public string currentState = "";
        public float normalizedTime;
        public float speed = 1f;

        // Without a normalized time, playing the current state again leaves it running.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!float.IsNegativeInfinity(normalizedTime))
                this.normalizedTime = normalizedTime;
            else if (stateName != currentState)
                this.normalizedTime = 0;
            currentState = stateName;
        }

        /// <summary>
        /// The layer and transitionDuration are ignored, so the state switches at once with no
        /// blend.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { name = currentState, normalizedTime = normalizedTime };
        }

        internal override void EngineFrame()
        {
            normalizedTime += Time.deltaTime * speed;
        }
    }
}
