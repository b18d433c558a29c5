// Stand-in for iTween: MoveTo moves a GameObject to a world position over the given time, linearly, one step
// per frame (so collisions along the way are noticed), driven by one hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class iTween
{
    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        iTweenRunner.Add(new iTweenRunner.Move { target = target, end = position, time = time });
    }
}

/// <summary>The hidden object whose Update advances all iTween moves; made on the first move, kept across scenes.</summary>
internal sealed class iTweenRunner : MonoBehaviour
{
    internal sealed class Move
    {
        public GameObject target;
        public Vector3 start, end;
        public float time, startTime;
        public bool started;
    }

    static readonly List<Move> moves = new List<Move>();
    static iTweenRunner instance;

    internal static void Add(Move move)
    {
        if (instance == null)
        {
            var go = new GameObject("[iTween]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<iTweenRunner>();
        }
        move.startTime = Time.time;
        moves.Add(move);
    }

    void Update()
    {
        foreach (Move m in moves.ToArray())
        {
            if (m.target == null)
            {
                moves.Remove(m);
                continue;
            }
            try
            {
                if (!m.started)
                {
                    m.started = true;
                    m.start = m.target.transform.position;
                }
                if (Time.time >= m.startTime + m.time)
                {
                    moves.Remove(m);
                    m.target.transform.position = m.end;
                }
                else m.target.transform.position = Vector3.Lerp(m.start, m.end, (Time.time - m.startTime) / m.time);
            }
            catch (Exception e)
            {
                moves.Remove(m);
                Debug.LogException(e);
            }
        }
    }
}
