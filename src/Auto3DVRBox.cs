/*
 * Empty component: Start and Update have no statements, so attaching it adds no behavior.
 */
using UnityEngine;

[System.Serializable]
public class Auto3DVRBox : MonoBehaviour
{
      public Auto3DVRBox() {}
      
      public virtual void Start()
      {
      }
      
      public virtual void Update()
      {
      }
}
