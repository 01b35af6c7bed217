// Stand-in for Unity's UnityEngine.UI.Text (the engine is not here): a text component's text (each change is a
// trace line "label <object>: <text>") and font.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		[SerializeField] string m_Text = string.Empty;
		Font m_Font;

		public Font font { get { return m_Font; } set { m_Font = value; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				if (value == null) value = string.Empty;
				if (m_Text == value) return;
				m_Text = value;
				StandIn.Trace.Write("label " + gameObject.name + ": " + value.Replace("\n", "\\n"));
			}
		}
	}
}
