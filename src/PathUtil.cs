/*
 * Static helpers for polyline paths stored as Vector3 arrays. Some find the segment nearest to a
 * position or most aligned with the direction toward it. Others thin out points that sit too close
 * together or nearly in line, and those replace the caller's array through ref.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Activate.Unity.Util;

public static class PathUtil
{
    /// <summary>
    /// Returns the start index of the segment whose projected point lies nearest curPos, with each
    /// segment ending at the index given by Util.IncrementWrap.
    /// </summary>
    public static int GetClosestPath( Vector3[] pts, Vector3 curPos, bool loop )
    {
        int index = 0;
        float curMag = float.PositiveInfinity;
        int count = pts.Length;
        for( int i = 0; i < count; ++i )
        {
            int j = Util.IncrementWrap( i, pts.Length-1);

            Vector3 a = pts[ i ];
            Vector3 b = pts[ j ];
            // The containment test below checks only x and z, so height is ignored when deciding
            // whether the foot point lies on the segment; outside it, the endpoint b is used
            // instead.
            Vector3 hit = Vector.VectorNormalPtGet( curPos, a, b);

            // If intersection is outside of line segment then consider end point
            if( hit.x < Mathf.Min( a.x, b.x ) || hit.x > Mathf.Max( a.x, b.x ) 
                || hit.z < Mathf.Min( a.z, b.z ) || hit.z > Mathf.Max( a.z, b.z ) 
                )
            {
                hit = b;
                a = pts[ j ];
                j = Util.IncrementWrap( j, pts.Length-1);
                b = pts[ j ];
            }

            // Squared distance is enough for the comparison and avoids a square root.
            float mag = (curPos - hit).sqrMagnitude;

            if( mag < curMag )
            {
                curMag = mag;
                index = i;
            }
        }

        return index;
    }

    /// <summary>
    /// Returns the first segment whose direction has a dot product above parallelness with the
    /// direction from curPos to its start; otherwise the most aligned one. If even that dot product
    /// is negative, it returns the last index. Example: curPos at the origin with points
    /// (1,0,0),(2,0,0) gives a dot product of 1, so 0 is returned.
    /// </summary>
    public static int GetParallelPath( Vector3[] pts, Vector3 curPos, float parallelness = 0.75f )
    {
        float bestDot = float.NegativeInfinity;
        int index = 0;
        for( int i = 0; i < pts.Length -1; ++i )
        {
            // consider normalized vect from curpos to point
            Vector3 a = pts[ i ];
            Vector3 curPosToA = a - curPos;
            curPosToA.Normalize();

            // consider normalize vect curpt to point
            Vector3 b = pts[ i+1 ] - a;
            b.Normalize();

            float val = Vector3.Dot( curPosToA, b );
            // if found parallel line for return
            if( val > parallelness )
            {
                return i;
            }
            // otherwise keep track of most parallel line
            else if( val  > bestDot )
            {
                bestDot = val;
                index = i;
            }
        }

		if( bestDot < 0 )
		{
			return pts.Length-1;
		}

        return index;
    }

    /// <summary>
    /// Starting after the first point, each run of points closer than sqrt(minSqrD) to their
    /// successor is marked. The first point with a far enough successor ends the run and scanning
    /// resumes after it. With the default 25, spacing under 5 units is removed. LINQ Except also
    /// drops every copy of a marked position and any duplicates left in the result.
    /// </summary>
    public static void SimplifyRadius( ref Vector3[] pts, float minSqrD=5*5 )
    {
        List<Vector3> remove = new List<Vector3>();

        for( int i = 0; i < pts.Length-1; ++i )
        {
            // skip first pathway node
            int s = i;
            if( s == 0 )
            {
                continue;
            }

            for( int j = s; j < pts.Length-1; ++j )
            {
                // get squared distance to next point
                float mag = (pts[j+1] - pts[ j ]).sqrMagnitude;
                if( mag < minSqrD )
                {
                    remove.Add( pts[ j ] );
                }
                else
                {
                    i = j ;
                    break;
                }
            }
        }

        pts = ((IEnumerable<Vector3>)pts).Except( remove).ToArray();
    }


    /// <summary>
    /// Takes the direction of segment i to i+1 and marks following points while their outgoing
    /// segment has a dot product of at least parallelness with it. For example,
    /// (0,0,0),(1,0,0),(2,0,0),(2,1,0) marks (1,0,0), stops at (2,0,0) with a dot product of 0, and
    /// keeps the other three.
    /// </summary>
    public static void SimplifyPoints(ref Vector3[] pts, float parallelness=0.85f )
    {
        List<Vector3> remove = new List<Vector3>();

        for( int i = 0; i < pts.Length-1; ++i )
        {
            // get normalized value
            int s = i + 1;
            Vector3 a = pts[ s ] - pts[ i ];
            a.Normalize();

            for( int j = s; j < pts.Length-1; ++j )
            {
                // get normalized value
                Vector3 b =  pts[ j+1 ] - pts[ j ];
                b.Normalize();

                // get dot product
                float dot = Vector3.Dot( a, b );

                // if more parallel remove
                if( dot >= parallelness )
                {
                    remove.Add( pts[ j ] );
                }
                else
                {
                    i = j;
                    break;
                }
            }
        }

        pts = ((IEnumerable<Vector3>)pts).Except( remove).ToArray();
    }

}
