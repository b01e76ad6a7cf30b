/*
 * Event data for a drop menu click: the clicked button's label text.
 */
using System;

public class DropMenuClickMsg : EventArgs
{
	public string message;
}
