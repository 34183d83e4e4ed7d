/*
 * A friend's id and name, kept as a serializable pair.
 */
using System;

[Serializable]
public class FacebookFriend
{
	public string friend_id;
	public string friend_name;
}
