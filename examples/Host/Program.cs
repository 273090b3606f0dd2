// Runs the game's scripts as Unity would: reads one command a line from standard input and prints
// one line of what the screen shows after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Yarn.Unity;
using Object = UnityEngine.Object;

int level = args.Length == 2 && args[0] == "--level" ? int.Parse(args[1]) : -1;
UnityEngine.Random.InitState(0);
Scenes.Setup(level);
Engine.Run(1);
Console.WriteLine(Scenes.Describe());

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (p.Length == 0 || p[0].StartsWith("#")) continue;
    float F(int i) => float.Parse(p[i], CultureInfo.InvariantCulture);
    switch (p[0])
    {
        case "wait": Engine.RunSeconds(F(1)); break;
        case "click": EventSystem.current.Click(new Vector2(F(1), F(2))); break;
        case "drag": EventSystem.current.Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)), 10); break;
        case "mouse": Input.mousePosition = new Vector3(F(1), F(2)); break;
        case "tilt":
            // A device with a gyroscope: the camera follows its tilt from now on.
            Input.gyro.attitude = Quaternion.Euler(F(1), F(2), F(3));
            foreach (var follow in Object.FindObjectsOfType<CameraFollowMouse>()) follow.useGyroscope = true;
            break;
        case "key": Input.PressKey(Enum.Parse<KeyCode>(p[1])); break;
        case "press":
            string name = string.Join(" ", p.Skip(1));
            var button = GameObject.Find(name)?.GetComponent<Button>();
            if (button == null) Console.WriteLine($"no button named {name}");
            button?.OnPointerClick(new PointerEventData());
            break;
        case "dialogue": Object.FindObjectsOfType<DialogueRunner>().FirstOrDefault()?.Stop(); break;
        default: Console.WriteLine($"unknown command: {line}"); continue;
    }
    Engine.Run(1);
    Console.WriteLine(Scenes.Describe());
}
