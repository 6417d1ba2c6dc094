// Stand-in for the iTween animation library: with no player loop, each tween is recorded and its
// end scale is applied at once.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween {
    public enum EaseType {
        punch
    }

    public static readonly List<Hashtable> tweens = new List<Hashtable>();

    public static Hashtable Hash(params object[] args)
        {
        Hashtable hash = new Hashtable();
        for(int i = 0; i < args.Length; i += 2)
            {
            hash[args[i]] = args[i + 1];
            }
        return hash;
        }

    public static void ScaleTo(GameObject target, Hashtable args)
        {
        args["target"] = target;
        tweens.Add(args);
        target.transform.localScale = new Vector3(Convert.ToSingle(args["x"]), Convert.ToSingle(args["y"]), 1);
        }
}
