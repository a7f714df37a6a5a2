// Stand-in for the Unity engine's UI package (UnityEngine.UI): headless; not the engine itself. Values are kept, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Selectable : UIBehaviour
	{
	}

	/// <summary>value is clamped to the slider's range, Unity's default 0..1.</summary>
	public class Slider : Selectable
	{
		private float m_Value;

		public virtual float value
		{
			get { return m_Value; }
			set { m_Value = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}
	}
}
