// Stands in for the group chat plugin: the chat service isn't here; it only takes enabled and Message.
using UnityEngine;

public class GroupChat : MonoBehaviour
{
	public int messages;

	public void Message()
	{
		Debug.Log("Chat: message");
		messages++;
	}
}
