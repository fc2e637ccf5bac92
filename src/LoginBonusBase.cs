/*
 * Holds four inspector-assigned sprites: icon, frame, check and filter.
 */
using UnityEngine;

public class LoginBonusBase : MonoBehaviour
{
    public UISprite icon;
    public UISprite frame;
    public UISprite check;
    public UISprite filter;
};
