using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: loads scene 0, presses its buttons from the commands typed on standard input and
/// runs frames.
/// </summary>
public static class Program {
    private static bool _closed;

    public static void Main() {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.quitting += () =>
        {
            _closed = true;
            Console.WriteLine("closed");
        };
        SceneManager.builders[0] = Scene0.Build;
        SceneManager.LoadScene(0);

        while (!_closed) {
            var line = Console.ReadLine();
            if (line == null) {
                Application.Quit();
                break;
            }

            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var command = words.Length > 0 ? words[0] : "";
            float x = 0, y = 0;
            if (command == "start" && words.Length == 1) {
                Scene0.player.Activate();
                Scene0.bear.Activate();
            }
            else if (command == "tilt" && words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y)) {
                Input.acceleration = new Vector3(x, y, 0);
            }
            else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], out x)) {
                for (var frames = x * Application.targetFrameRate; frames > 0.5f; --frames) {
                    Engine.Frame();
                }
                Print();
            }
            else if (command == "pause" && words.Length == 1) {
                Scene0.levelGenerator.Pause();
            }
            else if (command == "restart" && words.Length == 1) {
                Scene0.finishPlate.Restart();
            }
            else if (command == "close" && words.Length == 1) {
                Scene0.levelGenerator.OnClosePressed();
            }
            else {
                Console.WriteLine("usage: start | tilt X Y | wait SECONDS | pause | restart | close");
            }
        }
    }

    private static void Print() {
        var rabbit = Scene0.player.transform.position;
        var bear = Scene0.bear.transform.position;
        Console.Write($"{Time.time:F2}s rabbit ({rabbit.x:F2}, {rabbit.y:F2}) bear ({bear.x:F2}, {bear.y:F2}) camera {Scene0.cameraMover.transform.position.x:F2} level {Scene0.levelGenerator.levelLabel.text}");
        var plate = Scene0.finishPlate;
        if (plate.gameObject.activeSelf) {
            Console.Write($" | score {plate.currentScore.text} best {plate.bestScore.text} restart {(plate.restartButton.activeSelf ? "shown" : "hidden")}");
        }
        Console.WriteLine();
    }
}
