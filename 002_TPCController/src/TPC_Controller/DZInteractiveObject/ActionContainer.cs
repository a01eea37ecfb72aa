/*
 * Base for action containers: it registers itself with the TPCController on the given transform,
 * then receives its added and removed actions, which the base ignores.
 */
namespace TPC_Controller.DZInteractiveObject
{
    using UnityEngine;
    public class ActionContainer : ITPCActionsHandler
    {
        public ActionContainer(Transform tpcController)
        {
            tpcController.GetComponent<TPCController>().AddHandler(this);
        }

        public virtual void AddTPCAction(TPCAbstractAction action) { }
        public virtual void RemoveTPCAction(TPCAbstractAction action) { }
    }
}
