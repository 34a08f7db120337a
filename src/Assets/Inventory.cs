/*
 * Holds the keycards the player owns as a list of Items enum values.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : MonoBehaviour {
	public enum Items{KeyCardGreen, KeyCardYellow, KeyCardRed}
	public List<Items> ownedItems = new List<Items>();
}
