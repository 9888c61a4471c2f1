// Stand-in for Unity's UI components (UnityEngine.UI): only what src/ calls. A tap is onClick.Invoke().
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ToList().ForEach(call => call());
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
