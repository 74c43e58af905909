using Zenlavan;
using Zenlavan.WebAPI;

using UnityEngine;

/// <summary>
/// Unity component with no behaviour; it makes no request.
/// </summary>
public class API_GetFriendTopData : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
