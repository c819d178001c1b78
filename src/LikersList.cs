using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Liker
{
	public int user_id { get; set; }

	public string username { get; set; }

	public int user_level { get; set; }

	public string img_head_circular { get; set; }
}

[Serializable]
public class Likers
{
	public List<Liker> likers { get; set; }
}
