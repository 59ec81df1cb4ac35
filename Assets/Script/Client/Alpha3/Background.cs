/*
 * Holds a click handler for the background that does nothing.
 */
namespace Assets.Script.Client.Alpha3 {
    using UnityEngine;
    
    
    public class Background : MonoBehaviour {
        
        public void OnClick() {
        }
    }
}
