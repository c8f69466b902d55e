/*
 * An empty component whose Start and Update contain no code.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
