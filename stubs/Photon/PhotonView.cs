// Stand-in for Photon PUN: PhotonView, PhotonTargets and the PunRPC attribute; RPCs run at once on this machine.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Who an RPC goes to. This machine is every client, so All* and MasterClient run here, Others* reach nobody.
/// </summary>
public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

/// <summary>
/// Marks a method that PhotonView.RPC may call.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

/// <summary>
/// Network identity of a GameObject: its view id, owner and instantiation data.
/// </summary>
public class PhotonView : MonoBehaviour
{
    [SerializeField] private int viewIdField;
    [SerializeField] private int ownerId;
    [SerializeField] private int instantiationId;
    private object[] data;

    public int viewID
    {
        get { return viewIdField; }
        set { viewIdField = value; }
    }

    /// <summary>
    /// The player who made this view with PhotonNetwork.Instantiate; null for a scene view.
    /// </summary>
    public PhotonPlayer owner
    {
        get { return ownerId != 0 && ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; }
    }

    /// <summary>
    /// Owned by the local player, or a scene view while the local player is master.
    /// </summary>
    public bool isMine
    {
        get { return owner != null || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    public object[] instantiationData
    {
        get
        {
            if (data == null && instantiationId != 0)
            {
                data = PhotonNetwork.GetInstantiationData(instantiationId);
            }

            return data;
        }
        set { data = value; }
    }

    /// <summary>
    /// Calls the [PunRPC] method of that name and parameter count (any visibility, inherited) on every component
    /// of this GameObject that has it, at once, for All* and MasterClient targets; Others* targets call nobody.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered)
        {
            return;
        }

        object[] args = parameters ?? new object[0];
        int receivers = 0;
        foreach (MonoBehaviour component in gameObject.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = FindRpcMethod(component.GetType(), methodName, args.Length);
            if (method != null)
            {
                receivers++;
                try
                {
                    method.Invoke(component, args);
                }
                catch (TargetInvocationException e)
                {
                    // As in Unity, a script's exception is logged and the caller carries on.
                    Exception error = e.InnerException ?? e;
                    Debug.LogError(error.GetType().Name + ": " + error.Message + " (in RPC " + component.GetType().FullName + "."
                        + methodName + ")\n" + error.StackTrace);
                }
            }
        }

        if (receivers == 0)
        {
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with [PunRPC] taking "
                + args.Length + " parameter(s).");
        }
    }

    internal void Assign(int id, int playerId, int instantiation)
    {
        viewIdField = id;
        ownerId = playerId;
        instantiationId = instantiation;
        data = null;
    }

    private static MethodInfo FindRpcMethod(Type type, string methodName, int parameterCount)
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(Flags))
            {
                if (method.Name == methodName && method.GetParameters().Length == parameterCount
                    && method.IsDefined(typeof(PunRPC), true))
                {
                    return method;
                }
            }
        }

        return null;
    }
}
