/*
 * The animation step runs each gate action in array order, each opening or closing a gate at its
 * own speed. It then reports completion at once, without waiting for the gates to finish moving,
 * so timeAfterAnimation decides how long they are on screen.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class GateSimpleCinematic : SimpleCinematic
{
    public GateAction[] gateActions;
    public override void PlayAnimation()
    {
        Debug.Log("Gate Open");
        GateAction gateAction;
        int i = 0;
        int length = gateActions.Length;
        while (i < length)
        {
            gateAction = gateActions[i];
            gateAction.doAction();
            i++;
        }
        OnAnimationCompleted();
    }
    [Serializable]
    public class GateAction
    {
        public AnimatedGateController gateTarget;
        public EActionType actionType;
        /// <summary>
        /// The speed passed to the gate's OnOpen or OnClose, 2 unless set in the inspector.
        /// </summary>
        public float actionVelocity = 2f;
        [Serializable]
        public enum EActionType
        {
            eOPEN = 0,
            eCLOSE = 1,
        }
        public virtual void doAction()
        {
            // An action type other than open or close does nothing.
            if (actionType == EActionType.eOPEN)
                gateTarget.OnOpen(actionVelocity);
            else
            {
                if (actionType == EActionType.eCLOSE)
                {
                    gateTarget.OnClose(actionVelocity);
                }
            }
        }
    }
}
