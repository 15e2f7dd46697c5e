/*
 * Drives the game from standard input, one command per line, after loading the scene: it runs
 * frames, sets input fields, calls a script method as a UI button would, or prints the scene's
 * state. Input set here takes effect only in the frames that a later "frames" command runs, and
 * each frame clears the released keys and the click at its end. Reading ends at the end of input
 * or once Application.Quitting is set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XInputDotNetPure;

// The host program: loads the game's objects, runs the frames and passes on the player's input, one command a line
public static class Host
{
	public static void Main(string[] args)
	{
		Scene_Loader.Load(args.Contains("--gamepad"));
		string line;
		while ((line = Console.ReadLine()) != null && Command(line))
		{
		}
	}

	// Runs one command; false once the game has quit
	public static bool Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case "frames":
				// The count is parsed again on every pass, and the loop also checks Quitting, so
				// "frames 10" with a quit on the third frame runs only three frames.
				for (int i = 0; i < int.Parse(words[1]) && !Application.Quitting; i++)
				{
					Engine.Frame();
				}
				break;
			case "key":
				Input.Released.Add(Enum.Parse<KeyCode>(words[1]));
				break;
			case "mouse":
				Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
				break;
			case "click":
				Input.MouseReleased = true;
				break;
			case "stick":
				Input.Horizontal = float.Parse(words[1]);
				Input.Vertical = float.Parse(words[2]);
				break;
			case "button":
				Press(words[1], words.ElementAtOrDefault(2));
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("commands: frames N, key NAME, mouse X Y, click, stick H V, button Script.Method [ARG], show");
				break;
		}
		return !Application.Quitting;
	}

	// A UI button: calls that public method of the camera's script, with its argument where it takes one
	static void Press(string target, string argument)
	{
		string[] names = target.Split('.');
		MonoBehaviour script = Scene_Loader.Camera_Scripts.First(s => s.GetType().Name == names[0]);
		var method = script.GetType().GetMethod(names[1]);
		// Every parameter gets the same argument string converted to that parameter's type. A
		// method taking one int and called with "3" gets 3. A method with no parameters gets an
		// empty array, so the argument is ignored.
		method.Invoke(script, method.GetParameters().Select(p => Convert.ChangeType(argument, p.ParameterType)).ToArray());
	}

	static void Show()
	{
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Text>() != null))
		{
			Console.WriteLine(Path(go) + ": " + go.GetComponent<Text>().text);
		}
		Console.WriteLine("selected: " + Path(EventSystem.current.currentSelectedGameObject));
		foreach (GameObject go in Engine.Objects.Where(o => o.tag == "Player_Unit" || o.tag == "Enemy_Unit" || o.tag == "Projectile"))
		{
			Console.WriteLine(go.tag + " " + go.name + " " + go.transform.position + (go.GetComponent<Unit>() ? " HP " + go.GetComponent<Unit>().CurrentHP : ""));
		}
		Console.WriteLine("timeScale: " + Time.timeScale + "  motors: " + string.Join(" ", GamePad.Motors.Select(m => m.Key + " " + m.Value)));
	}

	static string Path(GameObject go)
	{
		// Joins names from the root down with slashes, and gives "none" for no object, as when
		// nothing is selected.
		return go == null ? "none" : go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}
}
