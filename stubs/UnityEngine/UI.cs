// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.Events) and TextMeshPro (TMPro): plain
// state, nothing drawn; a button is pressed with onClick.Invoke(), a slider, toggle or dropdown
// raises onValueChanged when its value changes.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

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

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _calls.ToArray())
            {
                call(arg0);
            }
        }

        /// <summary>
        /// A control's value setter: keeps the new value and raises the event when it changes.
        /// </summary>
        internal void Change(ref T0 field, T0 value)
        {
            if (!EqualityComparer<T0>.Default.Equals(field, value))
            {
                field = value;
                Invoke(value);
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

        /// <summary>
        /// A missing Image is added to the object here, unlike Unity, whose Button.image gives the
        /// target graphic as an Image and null when there is none.
        /// </summary>
        public Image image => GetComponent<Image>() ?? gameObject.AddComponent<Image>();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float _value;

        public float value
        {
            get => _value;
            set => onValueChanged.Change(ref _value, Mathf.Clamp(value, minValue, maxValue));
        }
    }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool _isOn;

        public bool isOn
        {
            get => _isOn;
            set => onValueChanged.Change(ref _isOn, value);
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
        public UnityEngine.Events.UnityEvent<int> onValueChanged = new UnityEngine.Events.UnityEvent<int>();
        private int _value;

        public int value
        {
            get => _value;
            // Any int is kept as given, unlike TMP_Dropdown, which clamps the value to the range
            // of its options.
            set => onValueChanged.Change(ref _value, value);
        }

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
