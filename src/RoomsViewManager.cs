using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's room list: one line (a copy of roomLine under content) for each room of
/// DirectoryHolder.rooms that passes the filter, in the server's order or the chosen sort. A line
/// holds a LoadRoom and its texts in order: name, players, stakes, buy-in.
/// </summary>
public class RoomsViewManager : SingletonCustom<RoomsViewManager>
{
	public bool emptyView = true;
	public bool fullView = true;
	public Speed speed;
	/// <summary>
	/// Seats of the rooms shown; 0 shows every seat count.
	/// </summary>
	public int playerInRoom;
	public InitSelectedSpeed speedbuttonController;
	public GameObject roomLine;
	public Transform content;

	private Func<PocketRoom, IComparable> sortKey;
	private bool sortDown;
	private readonly List<GameObject> lines = new List<GameObject> ();

	void Start ()
	{
		SetFilter ();
	}

	public void SetFilter ()
	{
		foreach (GameObject line in lines) {
			Destroy (line);
		}
		lines.Clear ();
		CurrentRooms current = Singleton<DirectoryHolder>.Instance.rooms;
		if (current == null || current.rooms == null) {
			return;
		}
		IEnumerable<PocketRoom> rooms = current.rooms.Where (Visible);
		if (sortKey != null) {
			rooms = sortDown ? rooms.OrderByDescending (sortKey) : rooms.OrderBy (sortKey);
		}
		foreach (PocketRoom room in rooms) {
			GameObject line = Instantiate (roomLine, content);
			line.SetActive (true);
			LoadRoom load = line.GetComponent<LoadRoom> ();
			load.roomId = room.roomId;
			load.password = room.password;
			load.type = room.gameType;
			string[] values = {
				room.roomName,
				room.takenPlaces + "/" + room.maxPlaces,
				(room.smallBet / 2) + "/" + room.smallBet,
				Provider.Instance.Helper.ConvertMoney (room.minBuyIn, 0, false) + "/" + Provider.Instance.Helper.ConvertMoney (room.maxBuyIn, 0, false)
			};
			Text[] texts = line.GetComponentsInChildren<Text> (true);
			for (int i = 0; i < texts.Length && i < values.Length; i++) {
				texts [i].text = values [i];
			}
			lines.Add (line);
		}
	}

	/// <summary>
	/// Empty rooms show with emptyView, full ones with fullView; the seat count must match the
	/// choice; the room's turn time (autoFold) must be the value of the configured speed named
	/// like the chosen one.
	/// </summary>
	private bool Visible (PocketRoom room)
	{
		if (!emptyView && room.takenPlaces == 0) {
			return false;
		}
		if (!fullView && room.takenPlaces >= room.maxPlaces) {
			return false;
		}
		if (playerInRoom > 0 && room.maxPlaces != playerInRoom) {
			return false;
		}
		foreach (var s in Singleton<ConfigurationData>.Instance.pokerConfiguration.speeds.speeds) {
			if (string.Equals (s.name, speed.ToString (), StringComparison.OrdinalIgnoreCase)) {
				return decimal.Parse (s.value.ToString (), NumberStyles.Any, CultureInfo.InvariantCulture) == room.autoFold;
			}
		}
		return true;
	}

	private void Sort (Func<PocketRoom, IComparable> key, bool down)
	{
		sortKey = key;
		sortDown = down;
		SetFilter ();
	}

	public void SetDefaultFilter ()
	{
		Sort (null, false);
	}

	public void SortBuyNameDown ()
	{
		Sort (room => room.roomName, true);
	}

	public void SortBuyNameUp ()
	{
		Sort (room => room.roomName, false);
	}

	public void SortByPlayerDown ()
	{
		Sort (room => room.takenPlaces, true);
	}

	public void SortByPlayerUp ()
	{
		Sort (room => room.takenPlaces, false);
	}

	public void SortBuyInDown (InitBuyIn header)
	{
		Sort (room => header != null ? header.BuyIn (room) : room.minBuyIn, true);
	}

	public void SortBuyinUp (InitBuyIn header)
	{
		Sort (room => header != null ? header.BuyIn (room) : room.minBuyIn, false);
	}

	/// <summary>
	/// Reloads the rooms from the server, then shows them with the current filter and sort.
	/// </summary>
	public void RefrashRoom ()
	{
		Provider.Instance.ConnectionManager.GetRooms (SetFilter);
	}
}
