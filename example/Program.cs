// The example start: it does the engine's part on the stand-in engine (loads the scenes, reads the
// keyboard as lines of commands, shows the screen and the speakers as text) and leaves all of the
// game's work to src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using cakeslice;

public static class Program
{
    private static readonly Dictionary<string, (string axis, float value)> axes = new Dictionary<string, (string, float)>
    {
        ["left"] = ("Horizontal", -1), ["right"] = ("Horizontal", 1), ["up"] = ("Vertical", 1), ["down"] = ("Vertical", -1),
    };
    private static readonly string[] buttons = { "jump", "pickup", "throw", "stairs", "submit", "cancel" };

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        Console.Write(Show());
        string line;

        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Console.Write(Run(line) ?? Show());
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.quit = false;
        Time.time = 0;
        Input.axes.Clear();
        Engine.LoadScene("Title");
    }

    /// <summary>
    /// Plays a line: words naming what is pressed or held, then a number of frames. Buttons go
    /// down on the first frame, axes are held on all. Gives an error for an unknown word.
    /// </summary>
    public static string Run(string line)
    {
        int frames = 1;
        bool cinematic = false;
        List<string> pressed = new List<string>();

        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            if (axes.TryGetValue(word, out var axis))
            {
                Input.axes[axis.axis] = axis.value;
                // Up or down going down is a press of the Vertical button too.
                pressed.Add(axis.axis);
            }
            else if (buttons.Contains(word))
                pressed.Add(char.ToUpper(word[0]) + word.Substring(1));
            else if (word == "cinematic")
                cinematic = true;
            else if (int.TryParse(word, out int count))
                frames = count;
            else if (word != "wait")
            {
                Input.axes.Clear();
                return $"unknown word: {word}\n";
            }
        }

        if (cinematic && Camera.main)
            Camera.main.GetComponent<CameraSystem>().cinematicTrigger = true;

        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            if (i == 0)
                Input.buttonsDown.UnionWith(pressed);

            Engine.Step();
        }

        Input.axes.Clear();
        return null;
    }

    /// <summary>What the screen and the speakers show; the one-shots and triggers are then cleared.</summary>
    public static string Show()
    {
        StringBuilder text = new StringBuilder($"scene {Engine.sceneName}\n");
        OutlineEffect effect = Camera.main ? Camera.main.GetComponent<OutlineEffect>() : null;

        foreach (GameObject go in Engine.objects.Where(go => go.activeInHierarchy && go.GetComponent<Renderer>()))
        {
            text.Append($"  {go.name} {Format(go.transform.position)}");
            float alpha = go.GetComponent<SpriteRenderer>().color.a;

            if (alpha < 1)
                text.Append($" alpha {alpha:0.##}");

            if (effect && effect.outlines.Contains(go.GetComponent<Outline>()))
                text.Append(" outlined");

            Animator animator = go.GetComponent<Animator>();

            if (animator)
            {
                foreach (var parameter in animator.parameters)
                    text.Append($" {parameter.Key}={(parameter.Value is float f ? f.ToString("0.##") : parameter.Value)}");

                foreach (string trigger in animator.triggers)
                    text.Append($" {trigger}!");

                animator.triggers.Clear();
            }

            text.AppendLine();
        }

        if (Camera.main)
            text.AppendLine($"  camera {Format(Camera.main.transform.position)}");

        AudioSource audio = Engine.objects.Select(go => go.GetComponent<AudioSource>()).FirstOrDefault(a => a);

        if (audio)
        {
            text.AppendLine($"  song {(audio.isPlaying ? audio.clip.name : "none")}");
            text.AppendLine($"  sounds {string.Join(" ", audio.oneShots.Select(clip => clip.name))}");
            audio.oneShots.Clear();
        }

        return text.ToString();
    }

    private static string Format(Vector3 position)
    {
        return $"({position.x:0.0}, {position.y:0.0})";
    }
}
