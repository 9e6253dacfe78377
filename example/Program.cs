using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start: builds the example scene with the boss named by the first argument (Ogre, Troll,
// Vampire or Werewolf) and runs it. Each line of standard input is a stretch of play: seconds to
// run, then what the player holds, e.g. "2 Vertical=1", "1 Fire3", "0.1 Jump".
public static class Program
{
	public static int Main(string[] args)
	{
		string bossName = args.Length > 0 ? args[0] : "Ogre";
		if (!new[] { "Ogre", "Troll", "Vampire", "Werewolf" }.Contains(bossName))
		{
			Console.Error.WriteLine("usage: Example [Ogre|Troll|Vampire|Werewolf] < input");
			return 2;
		}
		Example_Scene scene = new Example_Scene(bossName);
		float next_status = 1;
		bool dead = false;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			scene.Hold(words.Skip(1));
			float end = Time.time + float.Parse(words[0], CultureInfo.InvariantCulture) - Time.frameDeltaTime / 2;
			while (Time.time < end)
			{
				Engine.Frame();
				if (!dead && scene.controller.hp <= 0)
					Console.WriteLine("Player died at {0:F2} s", Time.time);
				dead = scene.controller.hp <= 0;
				if (Time.time >= next_status - 0.001f)
				{
					Console.WriteLine(scene.Status());
					next_status += 1;
				}
			}
		}
		return 0;
	}
}
