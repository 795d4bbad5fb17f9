// Stand-in for TextMeshPro (TMPro): texts and the input field.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public const float LineHeight = 36;
        [SerializeField] string value = "";
        public float characterSpacing;

        public string text { get => value; set => this.value = value ?? ""; }
        public float alpha { get => color.a; set => color = new Color(color.r, color.g, color.b, value); }
        /// <summary>
        /// Height here is a fixed 36 per newline-separated line, not measured from font and width
        /// as TextMeshPro does.
        /// </summary>
        public float preferredHeight => value.Length == 0 ? 0 : value.Split('\n').Length * LineHeight;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string value = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get => value;
            set
            {
                if (this.value == (value ?? "")) return;
                this.value = value ?? "";
                onValueChanged.Invoke(this.value);
            }
        }
    }
}
