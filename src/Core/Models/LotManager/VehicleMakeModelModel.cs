using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using QuameFen.Shared.Core.Models.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.LotManager
{
  /// <summary>
  /// Make / Model Data Model
  /// NOTE: Only has Get functionality! No local persistence or messaging.
  /// </summary>
  public class VehicleMakeModelModel : RangerModel
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public VehicleMakeModelModel()
        : base()
    {
    }

    /// <summary>
    /// Returns a list of known Makes
    /// </summary>
    public async Task<List<string>> GetMakes()
    {
      return await this.GetMakes(null);
    }

    /// <summary>
    /// Returns a list of known Makes
    /// </summary>
    public async Task<List<string>> GetMakes(List<string> oList, string sForcedMake = null)
    {
      // When a list is passed in, the makes are appended to that same list and it is returned.
      // Nothing already in it is cleared.
      List<string> oResult = oList;
      if (oResult == null)
      {
        oResult = new List<string>();
      }

      Logger.Trace("[VehicleMakeModelModel:GetMakes]");
      VehicleMakeModelDataModel oVehicleMakeModelDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<VehicleMakeModelDataModel>();
      if (oVehicleMakeModelDataModel != null)
      {
        List<VehicleMakeModel> oMakes = await oVehicleMakeModelDataModel.QueryMakes();
        if (oMakes != null)
        {
          // If we have a forced make value, then force add it in as an option
          if (sForcedMake != null && sForcedMake.Trim().Length > 0 && oMakes.FindIndex(obj => obj.Make.Trim().ToLower().Equals(sForcedMake.Trim().ToLower())) < 0)
          {
            Logger.Trace("[VehicleMakeModelModel:GetMakes] Forced Insert");
            oMakes.Add(new VehicleMakeModel() { Make = sForcedMake });
            // The sort is by Make with the default comparer, so the forced entry lands in order
            // with the rest.
            oMakes = oMakes.OrderBy(arg => arg.Make).ToList();
          }

          // Pass along the results
          foreach (VehicleMakeModel oObj in oMakes)
          {
            oResult.Add(oObj.Make);
          }
        }
      }

      return oResult;
    }

    /// <summary>
    /// Returns a list of known Models by Make
    /// </summary>
    public async Task<List<string>> GetModels(string sMake)
    {
      return await this.GetModels(sMake, null);
    }

    /// <summary>
    /// Returns a list of known Models by Make
    /// </summary>
    public async Task<List<string>> GetModels(string sMake, List<string> oList, string sForcedModel = null)
    {
      List<string> oResult = oList;
      if (oResult == null)
      {
        oResult = new List<string>();
      }

      Logger.Trace("[VehicleMakeModelModel:GetModels]");
      // A null make returns the given list, or an empty one, without querying the data model.
      if (sMake != null)
      {
        VehicleMakeModelDataModel oVehicleMakeModelDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<VehicleMakeModelDataModel>();
        if (oVehicleMakeModelDataModel != null)
        {
          List<VehicleMakeModel> oModels = await oVehicleMakeModelDataModel.QueryModels(sMake);
          if (oModels != null)
          {
            // If we have a forced model value, then force add it in as an option
            if (sForcedModel != null && sForcedModel.Trim().Length > 0 && oModels.FindIndex(obj => obj.Model.Trim().ToLower().Equals(sForcedModel.Trim().ToLower())) < 0)
            {
              Logger.Trace("[VehicleMakeModelModel:GetModels] Forced Insert");
              oModels.Add(new VehicleMakeModel() { Model = sForcedModel });
              oModels = oModels.OrderBy(arg => arg.Model).ToList();
            }

            // Pass along the results
            foreach (VehicleMakeModel oObj in oModels)
            {
              oResult.Add(oObj.Model);
            }
          }
        }
      }
      return oResult;
    }
  }
}
