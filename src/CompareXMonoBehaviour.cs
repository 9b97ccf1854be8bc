using UnityEngine;

public class CompareXMonoBehaviour : MonoBehaviour, System.IComparable
{

    /// <summary>
    /// Compare the object to this so we can sort them.
    /// </summary>
    /// <param name="obj">The object to compare us with</param>
    /// <returns>-1 if the other is further left than us, 0 if they are the same and 1 if the other is right of us</returns>
    public int CompareTo(object obj)
    {
        // Throws InvalidCastException if obj is not a CompareXMonoBehaviour.
        CompareXMonoBehaviour otherBlock = (CompareXMonoBehaviour)obj;

        float otherX = otherBlock.transform.position.x;
        float thisX = transform.position.x;

        if (otherX == thisX)
        {
            // They are the exact same - return 0
            return 0;
        }
        else if (otherX - thisX < 0)
        {
            // Other is further left - return -1
            return -1;
        }
        else
        {
            // The other is further right - return 1
            return 1;
        }
    }
}
