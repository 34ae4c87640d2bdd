// Stand-in for Unity's engine: the player loop (the stand-in's own, not Unity's). It runs the frames and turns
// typed commands into input: tap X Y | tap NAME | drag X1 Y1 X2 Y2 | type TEXT | key return|backspace|escape |
// frames N | pause | resume | dump | quit. Screen coordinates: pixels, origin bottom-left.
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Player
	{
		static bool s_quit;
		static readonly CultureInfo s_inv = CultureInfo.InvariantCulture;

		// Runs a first frame, then each command line until `quit` or the end of the input.
		public static void Run(TextReader input)
		{
			Frame();
			string line;
			while (!s_quit && (line = input.ReadLine()) != null)
			{
				Console.Out.Write(Execute(line));
				Console.Out.Flush();
			}
		}

		// One frame: Start for new behaviours, Update, LateUpdate, coroutines, then the destructions of the frame.
		public static void Frame()
		{
			Input.Next(Input.mousePosition, Input.s_down);
			Step();
		}
		static void Step()
		{
			MonoBehaviour[] all = MonoBehaviour.s_all.ToArray();
			foreach (MonoBehaviour mb in all)
				if (mb && !mb.m_started && mb.isActiveAndEnabled)
				{
					mb.m_started = true;
					if (mb.Send("Start") is IEnumerator e) mb.StartCoroutine(e);
				}
			foreach (MonoBehaviour mb in all) if (mb && mb.m_started && mb.isActiveAndEnabled) mb.Send("Update");
			foreach (MonoBehaviour mb in all) if (mb && mb.m_started && mb.isActiveAndEnabled) mb.Send("LateUpdate");
			// Coroutines resume here only after LateUpdate, unlike Unity, which resumes coroutines
			// that yielded null after Update and before LateUpdate.
			foreach (MonoBehaviour mb in all) if (mb) mb.RunCoroutines();
			Object.DestroyPending();
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}
		static void Pointer(float x, float y, bool down) { Input.Next(new Vector3(x, y, 0f), down); Step(); }

		// Destroys every object and clears the stand-in's state.
		public static void Reset()
		{
			foreach (GameObject g in GameObject.s_all.ToArray()) if (g && g.transform.parent == null) g.DestroyNow();
			GameObject.s_all.Clear();
			MonoBehaviour.s_all.Clear();
			Camera.s_all.Clear();
			Object.s_toDestroy.Clear();
			Input.Reset();
			TouchScreenKeyboard.s_open = null;
			Resources.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
			s_quit = false;
		}

		internal static void Quit()
		{
			Send("OnApplicationQuit");
			s_quit = true;
		}
		static void Send(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in MonoBehaviour.s_all.ToArray()) if (mb && mb.m_awake) mb.Send(message, args);
		}

		// Runs one command and returns what it printed.
		public static string Execute(string command)
		{
			TextWriter stdout = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try { Command(command.Trim()); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("bad command " + command); }
			finally { Console.SetOut(stdout); }
			return output.ToString();
		}

		static float F(string s) { return float.Parse(s, s_inv); }
		static void Command(string command)
		{
			string[] a = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) return;
			string arg = command.Substring(a[0].Length).Trim();
			switch (a[0])
			{
				case "tap":
					Vector3 p;
					if (!(a.Length == 3 && float.TryParse(a[1], NumberStyles.Float, s_inv, out p.x) && float.TryParse(a[2], NumberStyles.Float, s_inv, out p.y))
						&& !Locate(arg, out p)) { Console.WriteLine("no object " + arg); return; }
					Pointer(p.x, p.y, true);
					Pointer(p.x, p.y, false);
					break;
				case "drag":
					float x1 = F(a[1]), y1 = F(a[2]), x2 = F(a[3]), y2 = F(a[4]);
					const int steps = 8;
					for (int i = 0; i <= steps; i++) Pointer(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps, true);
					Pointer(x2, y2, false);
					break;
				case "type":
					TouchScreenKeyboard.Type(arg);
					Frame();
					break;
				case "key":
					KeyCode k = arg == "return" ? KeyCode.Return : arg == "backspace" ? KeyCode.Backspace : arg == "escape" ? KeyCode.Escape : KeyCode.None;
					if (k == KeyCode.None) { Console.WriteLine("unknown key " + arg); return; }
					TouchScreenKeyboard.Key(k);
					Frame();
					break;
				case "frames":
					// Paced at 30 frames a second of real time, so that the network has time too.
					Stopwatch w = Stopwatch.StartNew();
					for (int i = 0, n = int.Parse(a[1]); i < n && !s_quit; i++)
					{
						Frame();
						int wait = (int)((i + 1) * 1000 * Time.deltaTime - w.ElapsedMilliseconds);
						if (wait > 0) System.Threading.Thread.Sleep(wait);
					}
					break;
				case "pause":
				case "resume":
					Send("OnApplicationPause", a[0] == "pause");
					Frame();
					break;
				case "dump":
					Dump();
					break;
				case "quit":
					Quit();
					break;
				default:
					Console.WriteLine("unknown command " + a[0]);
					break;
			}
		}

		// The camera that shows an object: the topmost enabled camera whose culling mask has its layer.
		static Camera CameraFor(GameObject g)
		{
			return Camera.allCameras.Reverse().FirstOrDefault(c => (c.cullingMask & (1 << g.layer)) != 0);
		}
		static bool ScreenBox(GameObject g, out Rect r)
		{
			r = new Rect();
			Camera cam = CameraFor(g);
			Renderer rd = g.GetComponent<Renderer>();
			Collider cl = g.GetComponent<Collider>();
			if (cam == null || (rd == null || !rd.enabled) && (cl == null || !cl.enabled)) return false;
			r = cam.BoundsToScreen(rd != null && rd.enabled ? rd.bounds : cl.bounds);
			return true;
		}

		// The screen centre of the active object named so (else whose name contains it), with a collider first.
		static bool Locate(string name, out Vector3 p)
		{
			p = Vector3.zero;
			var found = GameObject.s_all.Where(g => g.activeInHierarchy && g.name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				.OrderBy(g => g.name == name ? 0 : 1).ThenBy(g => g.GetComponent<Collider>() != null && g.GetComponent<Collider>().enabled ? 0 : 1);
			foreach (GameObject g in found)
			{
				Collider cl = g.GetComponent<Collider>();
				Camera cam = CameraFor(g);
				Rect r;
				if (cam != null && cl != null && cl.enabled) r = cam.BoundsToScreen(cl.bounds);
				else if (!ScreenBox(g, out r)) continue;
				p = new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0f);
				return true;
			}
			return false;
		}

		// "The screen": each active object, one line, indented by depth.
		static void Dump()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject g in GameObject.s_all.ToArray()) if (g.transform.parent == null) Dump(g.transform, 0, sb);
			Console.Write(sb.ToString());
		}
		static void Dump(Transform t, int depth, StringBuilder sb)
		{
			GameObject g = t.gameObject;
			if (!g.activeSelf) return;
			sb.Append(' ', depth * 2).Append(g.name);
			if (ScreenBox(g, out Rect r)) sb.AppendFormat(s_inv, " [{0:0},{1:0} {2:0}x{3:0}]", r.x, r.y, r.width, r.height);
			Renderer rd = g.GetComponent<Renderer>();
			TextMesh tm = g.GetComponent<TextMesh>();
			if (rd != null && rd.enabled)
			{
				if (tm != null) sb.Append(" text=\"").Append(tm.text.Replace("\n", "\\n")).Append("\" color=").Append(Hex(tm.color));
				else if (rd.sharedMaterial != null)
				{
					sb.Append(" color=").Append(Hex(rd.sharedMaterial.color));
					if (rd.sharedMaterial.mainTexture != null) sb.Append(" texture=").Append(rd.sharedMaterial.mainTexture.name);
				}
			}
			sb.Append('\n');
			foreach (Transform c in t.m_children.ToArray()) Dump(c, depth + 1, sb);
		}
		static string Hex(Color c) { Color32 k = c; return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", k.r, k.g, k.b, k.a); }
	}
}
