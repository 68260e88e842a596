/*
 * A Unity component whose Start and Update callbacks contain no code, so attaching it has no
 * effect.
 */
using UnityEngine;

public class RandomCardScroller : MonoBehaviour
{

    void Start()
    {
      
    }

    void Update()
    {
   
    }
}
