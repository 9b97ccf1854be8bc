/*
 * An empty Unity component with only a parameterless constructor and no behaviour.
 */
using UnityEngine;
         
using Facebook;
using Facebook.MiniJSON;
                

  
  
public class FacebookWebMono : MonoBehaviour
 {
    public FacebookWebMono() {}
 }
