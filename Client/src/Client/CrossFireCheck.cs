/*
 * Checks recorded graphics calls one at a time for resources used across frame boundaries. Each
 * check parses the parameter text with the shared regexes and keeps per-resource state in a
 * dictionary keyed by a hex id. It returns a message for each call, which is empty when there is
 * nothing to report. State carries over between calls, so calls must be fed in recorded order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Client
{
	public abstract class CrossFireCheck
	{
		public Regex exParams;
		public Regex exView;

		public abstract string ProcessCall(int frame, int line, string iface, string call, string parameters, string ret);
        
		public CrossFireCheck()
		{
			// Alternatives are tried left to right: a bracketed list, hex with braced text, bare
			// hex, decimal, or braced text.
			exParams = new Regex(@"\[(.*)\]|(0x[a-f0-9]+{0x.*?})|(0x[a-f0-9]+)|[0-9]+|{(.*)}");
			// Group 2 is the hex inside the braces and serves as the view id. For example,
			// "0x1a{0x2b}" gives "0x2b", which parses to 43.
			exView = new Regex(@"(0x[a-f0-9]+){(0x[a-f0-9]+)}");			
		}
	}

	public class CrossFireCheckRenderTargetsUsage : CrossFireCheck
	{
		/// <summary>
		/// Maps a view id to the last frame in which it was cleared or bound as a shader resource.
		/// </summary>
		private Dictionary<int,int> BadRenderingUsage;

		public CrossFireCheckRenderTargetsUsage()
		{
			BadRenderingUsage = new Dictionary<int,int>();
		}

		public override string ProcessCall(int frame, int line, string iface, string call, string parameters, string ret)
		{
			string message = string.Empty;
			MatchCollection paramMatches = exParams.Matches(parameters);

			if (call == "ClearRenderTargetView")
			{
				// The second parameter match holds the view being cleared.
				int id = Convert.ToInt32(exView.Match(paramMatches[1].Value).Groups[2].Value,16);
				BadRenderingUsage[id] = frame;
			}
			else if (call == "VSSetShaderResources" || call == "GSSetShaderResources" || call == "PSSetShaderResources")
			{
				// The fourth match is a bracketed list. Stripping the brackets lets each view
				// match separately.
				string parameterString = System.Text.RegularExpressions.Regex.Replace(paramMatches[3].Value,"[\\[\\]]",string.Empty);
				MatchCollection textures = exParams.Matches(parameterString);
				for (int srvIndex=0; srvIndex<textures.Count; srvIndex++)
				{
					int id = Convert.ToInt32(exView.Match(textures[srvIndex].Value).Groups[2].Value,16);
					BadRenderingUsage[id] = frame;
				}
			}
			else if (call == "OMSetRenderTargets")
			{
				string parameterString = System.Text.RegularExpressions.Regex.Replace(paramMatches[2].Value,"[\\[\\]]",string.Empty);
				MatchCollection paramReferences = exParams.Matches(parameterString);

				for (int refIndex = 0; refIndex < paramReferences.Count; refIndex++)
				{
					int id = Convert.ToInt32(exView.Match(paramReferences[refIndex].Value).Groups[2].Value,16);
					string msg = string.Empty;

					int AssignedFrame = -1;
					// A missing id means the view was never cleared or bound as a shader resource.
					if (!BadRenderingUsage.TryGetValue(id,out AssignedFrame))
					{
						msg = "Error: Render target " + refIndex.ToString() + " is being used without being initialized\n";
					}
					else
					{
						// Only a view recorded in this same frame passes. The error text uses the
						// slot index, not the id.
						if (frame == AssignedFrame)
						{
							msg = string.Empty;
						}
						else
						{
							msg = "Error: Render target " + refIndex.ToString() + " was initialized in a previous frame\n";
						}
					}

					message += msg;
				}
			}

			return message;
		}
	}

	public class CrossFireCheckLocksUsage : CrossFireCheck
	{
		public class LockedBuffer
		{
			public int frame;
			public int line;

			public LockedBuffer(int _frame, int _line)
			{
				frame = _frame;
				line = _line;
			}
		}

		/// <summary>
		/// Map adds an entry and Unmap removes it. A second Map without an Unmap reports an error
		/// and keeps the first entry.
		/// </summary>
		private Dictionary<int,LockedBuffer> Locks;

		public CrossFireCheckLocksUsage() : base()
		{
			Locks = new Dictionary<int,LockedBuffer>();
		}

		public override string ProcessCall(int frame, int line, string iface, string call, string parameters, string ret)
		{
			string message = string.Empty;
			MatchCollection paramMatches = exParams.Matches(parameters);
			
			if (call == "Map")
			{
				// The first match is the resource pointer, parsed as hex.
				int id = Convert.ToInt32(paramMatches[0].Value,16);

				if (Locks.ContainsKey(id))
				{
					message = "Error: This element was already locked.\n";
				}
				else
				{
					Locks[id] = new LockedBuffer(frame,line);
					message = "OK: First lock.\n";
				}
			}
			else if (call == "Unmap")
			{
				int buffer_id = Convert.ToInt32(paramMatches[0].Value,16);
				LockedBuffer lockedBuffer;

				if (Locks.TryGetValue(buffer_id,out lockedBuffer))
				{
					// The entry is removed before the frame check, so even a late unlock clears
					// it.
					Locks.Remove(buffer_id);

					if (lockedBuffer.frame != frame)
					{
						message = "Error: Unlock data from a previous frame.\n";
					}
					else
					{
						message = "OK: Unlocked in same frame.\n";
					}
				}
				else
				{
                    message = "Error: Attempting to unlock a non locked resource.\n";
				}
			}

			return message;
		}
	}
}
