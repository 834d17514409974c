/*
 * In the MapEditor scene, swaps which of two colliders is active every frame based on
 * MapEditor.bErase. Erase mode turns on the remove-only collider and turns off the original;
 * otherwise the reverse. Other scenes leave both unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IncreaseBlockCollider : MonoBehaviour
{
    public Collider2D Collider_Origin;
    public Collider2D Remove_Only_Collider;

    private void Update()
    {
        if (SceneManager.GetActiveScene().name == ("MapEditor"))
        {
            if (MapEditor.bErase)
            {
                // Each flag is written only when it differs from the wanted state.
                if (Collider_Origin.enabled == true)
                {
                    Collider_Origin.enabled = false;
                }
                if (Remove_Only_Collider.enabled == false)
                {
                    Remove_Only_Collider.enabled = true;
                }

            }

            else
            {
                if (Collider_Origin.enabled == false)
                {
                    Collider_Origin.enabled = true;
                }
                if (Remove_Only_Collider.enabled == true)
                {
                    Remove_Only_Collider.enabled = false;
                }
            }
        }


    }
}
