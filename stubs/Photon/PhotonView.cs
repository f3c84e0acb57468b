// Stand-in for Photon PUN: PhotonView, PhotonTargets and the PunRPC attribute; RPCs run at once on this machine.
using System;
using System.Reflection;
using UnityEngine;

// This machine is every client the targets name, so each RPC runs here.
public enum PhotonTargets
{
    All,
    MasterClient,
    AllBuffered,
    AllViaServer,
    AllBufferedViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonView : MonoBehaviour
{
    [SerializeField] private int viewIdField;
    [SerializeField] private int ownerId;
    [SerializeField] private int instantiationId;

    public int viewID => viewIdField;

    // The player who made this view with PhotonNetwork.Instantiate; null for a scene view.
    public PhotonPlayer owner => ownerId != 0 && ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null;

    // Owned by the local player, or a scene view while the local player is master.
    public bool isMine => owner != null || (ownerId == 0 && PhotonNetwork.isMasterClient);

    public object[] instantiationData => PhotonNetwork.GetInstantiationData(instantiationId);

    // Calls the [PunRPC] method of that name and parameter count (any visibility, inherited) on every script here.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        object[] args = parameters ?? new object[0];
        bool found = false;
        foreach (MonoBehaviour component in gameObject.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = FindRpcMethod(component.GetType(), methodName, args.Length);
            if (method == null)
            {
                continue;
            }

            found = true;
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

        if (!found)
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
    }

    private static MethodInfo FindRpcMethod(Type type, string methodName, int parameterCount)
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(Flags))
            {
                if (method.Name == methodName && method.GetParameters().Length == parameterCount && method.IsDefined(typeof(PunRPC), true))
                {
                    return method;
                }
            }
        }

        return null;
    }
}
