/*
 * A ScrollRect subclass that adds no members of its own.
 */
using UnityEngine;
using Quadanor.Riddlord.UI;
using UnityEngine.UI;

public class ScrollRectExtended : ScrollRect
{
}
