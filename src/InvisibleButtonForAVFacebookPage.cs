/*
 * Clicking opens a Facebook page through FacebookHelper using a page id and a web address.
 */
using UnityEngine;

public class InvisibleButtonForAVFacebookPage : MonoBehaviour
{
    private void OnClick()
    {
        FacebookHelper.Instance.OpenFacebookPage("YOUR_FACEBOOK_PAGE_ID", "http://www.studio.example");
    }
}
