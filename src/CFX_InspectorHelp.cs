/*
 * Stores inspector help fields; the Unlock editing context-menu entry clears Locked.
 */
using UnityEngine;

public class CFX_InspectorHelp: MonoBehaviour
{
	public bool Locked;
	public string Title;
	public string HelpText;
	public int MsgType = 0;

	[ContextMenu ("Unlock editing")]
	void Unlock ()
	{
		Locked = false;
	}
}
