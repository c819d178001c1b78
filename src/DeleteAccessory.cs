/*
 * RemoveAll destroys the GameObject that this component is attached to.
 */
using UnityEngine;

public class DeleteAccessory : MonoBehaviour
{
    void RemoveAll()
    {
        Destroy(gameObject);
    }
}
