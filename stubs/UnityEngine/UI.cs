// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.Events) and TextMeshPro (TMPro): plain
// state, nothing drawn; a button is pressed with onClick.Invoke().
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public Image image => GetComponent<Image>() ?? gameObject.AddComponent<Image>();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1;
        private float _value;

        public float value
        {
            get => _value;
            set => _value = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : UnityEngine.MonoBehaviour
    {
        public List<OptionData> options = new List<OptionData>();
        public int value;

        public void ClearOptions()
        {
            options.Clear();
        }

        public void AddOptions(List<string> options)
        {
            options.ForEach(text => this.options.Add(new OptionData { text = text }));
        }

        // Nothing is drawn, so there is no caption to refresh.
        public void RefreshShownValue()
        {
        }

        public class OptionData
        {
            public string text;
        }
    }
}
