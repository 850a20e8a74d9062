// The host's part of the game: what the Unity player would do. It hands the engine stand-in the scene table,
// loads the first scene, runs frames and turns the player's input (stdin, one command a line) into taps:
//   tap NAME [N]      taps the active object of that name (its button, toggle, event trigger or screen button; else the screen at it);
//                     with N, the N-th of that name placed under another object, in the hierarchy's order (an item of a list)
//   type NAME TEXT    types the text into the input field of that name and ends the edit, or moves the slider of that name to it
//   wait SECONDS      runs the game for that long
//   show              prints the screen: each active object that holds a text, with its text, and each active slider, with its value;
//                     each active number drawn with digit sprites (its children's sprites named 0 to 9), with the number
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    public static class Program
    {
        public const float FrameTime = 1f / 30f;

        public static void Main()
        {
            Scenes.Register();
            Application.LoadLevel("Welcome");
            Run(1f);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Command(line);
            }
            PlayerLoop.Quit();
        }

        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += FrameTime) PlayerLoop.Step(FrameTime);
        }

        public static void Command(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 3);
            switch (parts[0])
            {
                case "tap":
                    Tap(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : 0);
                    Run(0.5f);
                    break;
                case "type":
                    InputField field = Find(parts[1]).Select(go => go.GetComponent<InputField>()).FirstOrDefault(f => f != null);
                    Slider slider = Find(parts[1]).Select(go => go.GetComponent<Slider>()).FirstOrDefault(s => s != null);
                    if (field == null && slider != null && parts.Length > 2)
                    {
                        slider.value = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                    if (field == null)
                    {
                        Console.WriteLine("no input field: " + parts[1]);
                        break;
                    }
                    field.text = parts.Length > 2 ? parts[2] : "";
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "wait":
                    Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.WriteLine(Show());
                    break;
                default:
                    Console.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }

        // The active objects of that name, the most recently built first.
        static IEnumerable<GameObject> Find(string name)
        {
            return Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject)
                .Where(go => go.activeInHierarchy && go.name == name).Reverse();
        }

        // The active objects in the hierarchy's order: the object, then its children, in sibling order.
        static IEnumerable<GameObject> InOrder(Transform t)
        {
            return t.gameObject.activeInHierarchy ? new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(InOrder)) : Enumerable.Empty<GameObject>();
        }

        // What Unity's event system does when the player taps the object (if n > 0, the n-th of that name under the roots).
        public static void Tap(string name, int n = 0)
        {
            GameObject go = n < 1 ? Find(name).FirstOrDefault() : Resources.FindObjectsOfTypeAll<Transform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy)
                .SelectMany(t => t.Cast<Transform>().SelectMany(InOrder)).Where(g => g.name == name).ElementAtOrDefault(n - 1);
            if (go == null)
            {
                Console.WriteLine("nothing to tap: " + name);
                return;
            }
            Button button = go.GetComponent<Button>();
            EventTrigger trigger = go.GetComponent<EventTrigger>();
            ScreenButton screenButton = go.GetComponent<ScreenButton>();
            Toggle toggle = go.GetComponent<Toggle>();
            bool onScreen = button == null && trigger == null && screenButton == null && toggle == null;
            try
            {
                if (button != null) button.Press();
                if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
                if (trigger != null)
                {
                    BaseEventData data = new PointerEventData(EventSystem.current);
                    trigger.Execute(EventTriggerType.PointerDown, data);
                    trigger.Execute(EventTriggerType.PointerUp, data);
                    trigger.Execute(EventTriggerType.PointerClick, data);
                }
                if (screenButton != null && screenButton.GetComponent<BoxCollider>().enabled) screenButton.Click();   // a switched-off one is not hit
                if (onScreen) Input.Press(ScreenPoint(go));
            }
            catch (Exception e)
            {
                // As Unity's event system does, a handler's exception is logged and the game goes on.
                Debug.LogException(e);
            }
        }

        // Where the object stands on the screen, seen by the camera that draws its layer.
        static Vector2 ScreenPoint(GameObject go)
        {
            Camera camera = UnityEngine.Object.FindObjectsOfType<Camera>().FirstOrDefault(c => (c.cullingMask & (1 << go.layer)) != 0) ?? Camera.main;
            return camera.WorldToScreenPoint(go.transform.position);
        }

        public static string Show()
        {
            List<string> lines = new List<string>();
            foreach (Text text in Resources.FindObjectsOfTypeAll<Text>())
                if (text.isActiveAndEnabled && text.text.Length > 0) lines.Add(text.name + ": " + text.text);
            foreach (BriteVel.FontGenerator text in Resources.FindObjectsOfTypeAll<BriteVel.FontGenerator>())
                if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.Text)) lines.Add(text.name + ": " + text.Text);
            foreach (Slider slider in Resources.FindObjectsOfTypeAll<Slider>())
                if (slider.isActiveAndEnabled) lines.Add(slider.name + ": " + slider.value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            foreach (Transform number in Resources.FindObjectsOfTypeAll<Transform>())
                if (number.gameObject.activeInHierarchy && Digits(number).Length > 0) lines.Add(number.name + ": " + Digits(number));
            return string.Join(Environment.NewLine, lines);
        }

        // A number drawn with digit sprites (sprites named 0 to 9): the digits its active children show, in their order.
        static string Digits(Transform number)
        {
            string digits = "";
            for (int i = 0; i < number.childCount; i++)
            {
                SpriteRenderer digit = number.GetChild(i).GetComponent<SpriteRenderer>();
                if (digit != null && digit.gameObject.activeSelf && digit.enabled && digit.sprite != null && digit.sprite.name.Length == 1 && char.IsDigit(digit.sprite.name[0])) digits += digit.sprite.name;
            }
            return digits;
        }
    }
}
