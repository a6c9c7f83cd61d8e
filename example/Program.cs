using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Brarorix.Concept.Common.BaseUIClasses;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Brarorix.Example
{
    /// <summary>
    /// The host: it plays the engine's part for the game's code. It composes the scenes, loads the
    /// first one, runs frames and reads commands from standard input, one a line:
    /// frames N | call Type.Method arg... | tap Type | key Name | screen | quit
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            SceneComposition.RegisterScenes();
            SceneManager.LoadScene("InitScene");
            EngineLoop.Frame();
            string line;
            while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }

                switch (words[0])
                {
                    case "frames":
                        for (int i = int.Parse(words[1]); i > 0 && !Application.isQuitRequested; i--)
                        {
                            EngineLoop.Frame();
                        }

                        break;
                    case "call":
                        Call(words[1], words.Skip(2).ToArray());
                        break;
                    case "tap":
                        Tap(words[1]);
                        break;
                    case "key":
                        Key(words[1]);
                        break;
                    case "screen":
                        PrintScreen();
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine("Unknown command: " + words[0]);
                        break;
                }
            }

            PlayerPrefs.Save();
        }

        /// <summary>
        /// A tap on the first live object, on the screen or in the world, of that name or with a
        /// component of that class: the pointer events the event system would send it.
        /// </summary>
        private static void Tap(string name)
        {
            var target = Live(typeof(IEventSystemHandler), name)?.gameObject;
            if (target == null)
            {
                Console.WriteLine("Nothing live to tap named " + name);
                return;
            }

            var pointer = new PointerEventData();
            target.GetComponents<IPointerDownHandler>().ToList().ForEach(handler => handler.OnPointerDown(pointer));
            target.GetComponents<IPointerUpHandler>().ToList().ForEach(handler => handler.OnPointerUp(pointer));
            target.GetComponents<IPointerClickHandler>().ToList().ForEach(handler => handler.OnPointerClick(pointer));
        }

        /// <summary>
        /// The device's part for a key of that name: pressed for one frame, then released.
        /// </summary>
        private static void Key(string name)
        {
            KeyCode key;
            try
            {
                key = (KeyCode) Enum.Parse(typeof(KeyCode), name);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return;
            }

            Input.SetKey(key, true);
            EngineLoop.Frame();
            Input.SetKey(key, false);
        }

        /// <summary>
        /// The first live part of that type of the scenes, of that class or on an object of that name.
        /// </summary>
        private static Component Live(Type type, string name)
        {
            return SceneComposition.Roots().SelectMany(r => r.GetComponentsInChildren<Component>())
                .FirstOrDefault(c => type.IsInstanceOfType(c) && (c.GetType().Name == name || c.gameObject.name == name));
        }

        /// <summary>
        /// Calls a public method of the live bean of that class, as a button of the scene would.
        /// </summary>
        private static void Call(string target, string[] args)
        {
            var dot = target.LastIndexOf('.');
            var typeName = target.Substring(0, dot);
            var bean = SceneComposition.Roots().SelectMany(r => r.GetComponentsInChildren<Component>(true))
                .FirstOrDefault(c => c.GetType().Name == typeName);
            var method = bean?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length >= args.Length
                                     && m.GetParameters().Count(p => !p.IsOptional) <= args.Length);
            if (method == null)
            {
                Console.WriteLine("No method " + target + " with " + args.Length + " arguments on a live bean");
                return;
            }

            try
            {
                // Optional parameters left out take their default values.
                var parameters = method.GetParameters().Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                var result = method.Invoke(bean, parameters);
                if (method.ReturnType != typeof(void))
                {
                    Console.WriteLine("=> " + result);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        /// <summary>
        /// An argument: enums by name, vectors as x,y,z (a rotation as its angles), a part of the
        /// scene or a prefab by its class name.
        /// </summary>
        private static object Parse(string arg, Type type)
        {
            if (type == typeof(Vector3) || type == typeof(Quaternion))
            {
                var numbers = arg.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                var vector = new Vector3(numbers[0], numbers[1], numbers[2]);
                return type == typeof(Vector3) ? (object) vector : Quaternion.Euler(vector);
            }

            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // A live part of that class or name, as a shot would find it; else a prefab of the class.
                var live = Live(type, arg);
                return live != null ? live : SceneComposition.Prefab(arg, type);
            }

            return type.IsEnum ? Enum.Parse(type, arg) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The open views with the texts, sliders and images they show: the renderer's part, as text.
        /// </summary>
        private static void PrintScreen()
        {
            foreach (var view in SceneComposition.Roots().SelectMany(r => r.GetComponentsInChildren<IView>()))
            {
                var gameObject = view.GetGameObject();
                Console.WriteLine("[" + gameObject.name + "]");
                foreach (var text in gameObject.GetComponentsInChildren<Text>())
                {
                    Console.WriteLine("  " + text.name + ": " + text.text);
                }

                foreach (var slider in gameObject.GetComponentsInChildren<Slider>())
                {
                    Console.WriteLine("  " + slider.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture) + " / " +
                                      slider.maxValue.ToString(CultureInfo.InvariantCulture));
                }

                foreach (var image in gameObject.GetComponentsInChildren<Image>().Where(i => i.sprite != null))
                {
                    Console.WriteLine("  " + image.name + ": " + image.sprite.name);
                }
            }
        }
    }
}
