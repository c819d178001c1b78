/*
 * Serializable list of participants, each with a save id, user id and doll image.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class Participants {
    public List<Participant> participants = new List<Participant>();
}

[System.Serializable]
public class Participant {
    public int save_id { get; set; }
    public int user_id { get; set; }
    public string img_doll { get; set; }
}
