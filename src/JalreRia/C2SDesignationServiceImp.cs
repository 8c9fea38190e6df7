/*
 * Applies the master designation notification to the model layer's designation model, setting the
 * charm level before updating designation info. The property fetches the model from
 * ModelLayer.Instance on each use, and null notifications are ignored.
 */
using Global;
using protocol;
using System;
using UnityEngine;

namespace JalreRia
{
    public class C2SDesignationServiceImp : C2SMasterService
    {
        public override void DesignationNtf(IRpcController controller, S2CMasterDesignationNtf request, Action<Void> done)
        {
            if (request != null)
            {
                designationModel.SetCharmLevel(request.charm_level);
                designationModel.UpdateDesignationInfoNtf(request.designation);
            }
        }

        GameModel.DesignationModel designationModel
        {
            get
            {
                return GameModel.ModelLayer.Instance.designationModel;
            }
        }
    }
}
