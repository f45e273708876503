using UnityEngine;

/// <summary>
/// Opens the train's doors by playing each door's tween forward.
/// </summary>
public class DoorAnims : MonoBehaviour
{
	public TweenPosition[] Doors;

	public void OpenAllDoors()
	{
		for (int i = 0; i < Doors.Length; i++)
		{
			Doors[i].PlayForward();
		}
	}
}
