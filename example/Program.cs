// The start: does the engine's part for the game's scripts. It plays a scene and feeds the steps
// of its command line: wait:SECONDS, click:X,Y and press:start / press:quit.
using System;
using System.Globalization;
using System.Linq;
using PELRAVAN;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.Play(args.FirstOrDefault(a => !a.Contains(':')) ?? "Loading");
        foreach (var step in args.Where(a => a.Contains(':')).DefaultIfEmpty("wait:10").TakeWhile(_ => !Engine.quit))
        {
            var value = step[(step.IndexOf(':') + 1)..];
            switch (step[..step.IndexOf(':')])
            {
                case "wait":
                    Engine.Run(float.Parse(value));
                    Console.WriteLine(Status());
                    break;
                case "click":
                    var point = value.Split(',').Select(float.Parse).ToArray();
                    Engine.Click(point[0], point[1]);
                    break;
                case "press":
                    Scenes.Press(value);
                    break;
            }
        }
    }

    private static string Status()
    {
        var line = $"t={Engine.time:0.00} scene={Engine.scene}";
        var player = UnityEngine.Object.FindObjectOfType<Player>();
        if (Engine.scene != "Game" || player == null)
        {
            return line;
        }
        var position = player.transform.position;
        return line + $" state={Singleton<GameController>.Instance.GameStates}" +
            $" level={Singleton<DataManager>.Instance.LoadCurrentLevel()} player=({position.x:0.00},{position.y:0.00})" +
            $" bullets={player.Weight} room={UnityEngine.Object.FindObjectOfType<Room>().transform.eulerAngles.z:0}";
    }
}
