/*
 * Destroys its own GameObject immediately on Awake when it is tagged EditorOnly.
 */
using UnityEngine;

namespace SollaVik
{
    public class DestroyOnPlay : MonoBehaviour
    {
        private void Awake()
        {
            if(gameObject.tag == "EditorOnly")
            {
                DestroyImmediate(gameObject);
            }
        }
    }
}
