// Stand-in for Unity's render pipeline core package (UnityEngine.Rendering): volume parameters as plain values.
// Override sets the value; a clamped parameter keeps its value between its bounds.
namespace UnityEngine.Rendering
{
    public class VolumeParameter<T>
    {
        private T _value;

        public VolumeParameter(T value)
        {
            _value = value;
        }

        public virtual T value
        {
            get => _value;
            set => _value = value;
        }

        public void Override(T x)
        {
            // Unlike the render pipeline's VolumeParameter, which also sets overrideState to true,
            // this stub only stores the value and keeps no override flag.
            value = x;
        }
    }

    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value) : base(value)
        {
        }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value) : base(value)
        {
        }
    }

    public class Vector2Parameter : VolumeParameter<Vector2>
    {
        public Vector2Parameter(Vector2 value) : base(value)
        {
        }
    }

    public class ClampedFloatParameter : VolumeParameter<float>
    {
        private readonly float _min;
        private readonly float _max;

        public ClampedFloatParameter(float value, float min, float max) : base(value)
        {
            _min = min;
            _max = max;
        }

        public override float value
        {
            get => base.value;
            set => base.value = Mathf.Clamp(value, _min, _max);
        }
    }
}
