/*
 * Drops a held object: starting it breaks the first HoldInteraction between the same character and
 * object, and does nothing else.
 */
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject {
    public class DropInteraction : Interaction {
        public DropInteraction(InteractiveObject masterObject, InteractiveObject submessiveObject) : base(masterObject, submessiveObject) {
        }

        protected override void VirtualStart() {
            foreach (Interaction interaction in MasterObject.ActiveInteractions) {
                // The search stops at the first match; with no match, nothing happens.
                if (interaction.MasterObject == MasterObject && interaction.SubmessiveObject == SubmessiveObject && interaction is HoldInteraction) {
                    interaction.Break();
                    return;
                }
            }
        }
    }
}
