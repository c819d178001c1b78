/*
 * A Unity component whose Start and Update callbacks contain no statements.
 */
using UnityEngine;

public class AvatarItemScrollMover : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
