/*
 * Asset that holds sprite lists for each direction and builds a CharactorDirectionHelper from them
 * whenever the asset is enabled. Up and down are always passed in. The frame duration is applied
 * only when it isn't -1, and left or right only when that list is not empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/Common/DirectionSetting", fileName = "DirectionSetting")]
public class DirectionSetting : ScriptableObject
{
    public List<Sprite> left;
    public List<Sprite> right;
    public List<Sprite> up;
    public List<Sprite> down;
    [HideInInspector]
    public CharactorDirectionHelper directionHelper;

    public int duration = -1;

    void OnEnable()
    {
        directionHelper = CharactorDirectionHelper.Builder()
            .SetUpSprites(up)
                .SetDownSprites(down);

        if (duration != -1)
        {
            directionHelper.SetAnimationFrame(duration);
        }

        if (left.Count != 0)
        {
            directionHelper.SetLeftSprites(left);
        }
        if (right.Count != 0)
        {
            directionHelper.SetRightSprites(right);
        }
    }
}
