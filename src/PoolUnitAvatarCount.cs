/*
 * A pool whose UnitAvatarGet claims a UnitAvatarCount and sets its unit and count.
 */
using UnityEngine;

public class PoolUnitAvatarCount : ObjectPooler<UnitAvatarCount>
{
    public UnitAvatarCount UnitAvatarGet(UNITS unit, int count)
    {
        var obj = Claim();
        obj.CountSet(unit, count);

        return obj;
    }
}
