/*
 * ChilldManager answers UI signals about children by calling NannyService and writing the results
 * back onto the signal, so the sender reads them once the signal has been handled. The calls cover
 * profiles, medical and additional info, school lookups, schedules, placement requests and
 * budgets. It also holds shared state: Children is filled when connecting to an organization
 * succeeds, grows when a child is created and is cleared on logout. CurrentChild is replaced when
 * a child is loaded or its profile is updated. Most handlers are single pass-throughs. Profile
 * update and child creation run several steps: send the data, upload the photo through
 * MediaManager, then refresh the local view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using Newtonsoft.Json;
using Parents.SoldeDex.Communication.Extensions;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Communication.Models.Extensions;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;
using SelviLia.Framework.Mobile.Signaling.Attributes;

namespace Parents.SoldeDex.Managers
{
    /// <summary>
    /// Every handler is a private method marked with SignalListener, and none is called directly
    /// inside this class, so signals are the only way in.
    /// </summary>
    public class ChilldManager : BaseManager
    {
        #region Constructor

        public ChilldManager()
        {
            // The order is fixed: index 0 is not specified, 1 is female and 2 is male. The strings
            // are read once per manager instance, so later resource changes do not reach this
            // list.
            Genders = new List<string>
            {
                AppResourcesService.Instance.GetValue("GenderNotSpecified"),
                AppResourcesService.Instance.GetValue("ChildFemale"),
                AppResourcesService.Instance.GetValue("ChildMale")
            };
        }

        #endregion

        #region Constants

        /// <summary>
        /// Base path for child requests, combined into "children/{id}",
        /// "children/{id}/month-schedule" and "children/update-schedule".
        /// </summary>
        private const string UrlChildren = "children";

        private const string UrlUpdateSheduleStatus = "update-schedule";

        /// <summary>
        /// One upload endpoint shared by profile update and child creation; the child id is passed
        /// separately to MediaManager.
        /// </summary>
        private const string UrlChildPhotoUpload = "children/upload-image";

        #endregion

        #region Private methods

        /// <summary>
        /// Runs only at the Success stage of connecting to an organization.
        /// </summary>
        [SignalListener(ExecutionStage.Success)]
        private void ConnectToOrganizationSignalSuccess(ConnectToOrganizationSignal signal)
        {
            // signal.Children must not be null, because ChildrenOrderBy enumerates it; the result
            // is a new collection sorted by descending Id.
            Children = ChildrenOrderBy(signal.Children);
        }
        
        [SignalListener]
        private void GetChildSignalOn(GetChildSignal signal)
        {
            // All three requests are made before the child is checked. If response.Child is null,
            // the signal stays unfilled and CurrentChild keeps its old value, so senders must
            // treat a null signal.Child as "not found".
            var response = NannyService.GetChild(signal.ChildId);
            var medicalInfo = NannyService.GetChildMedicalInfo(signal.ChildId);
            var additionalInformation = NannyService.GetChildAdditionalInfo(signal.ChildId);
            if (response.Child == null)
            {
                return;
            }

            signal.Child = new ChildEntityViewModel(response.Child);
            signal.Schools = response.Schools;
            signal.Levels = response.Levels;
            signal.Classes = response.Classes;
            signal.Cities = response.Cities;
            signal.MedicalInfo = medicalInfo.Data;
            signal.AdditionalInformation = additionalInformation.Data;
            // A second view model is built from the same entity, so edits the UI makes to
            // signal.Child are not seen through CurrentChild.
            CurrentChild = new ChildEntityViewModel(response.Child);
        }
        
        /// <summary>
        /// Same three requests and the same signal filling as GetChildSignalOn, but CurrentChild is
        /// left unchanged, so another child can be shown without replacing the current one.
        /// </summary>
        [SignalListener]
        private void GetAnotherChildSignalOn(GetAnotherChildSignal signal)
        {
            var response = NannyService.GetChild(signal.ChildId);
            var medicalInfo = NannyService.GetChildMedicalInfo(signal.ChildId);
            var additionalInformation = NannyService.GetChildAdditionalInfo(signal.ChildId);
            if (response.Child == null)
            {
                return;
            }

            signal.Child = new ChildEntityViewModel(response.Child);
            signal.Schools = response.Schools;
            signal.Levels = response.Levels;
            signal.Classes = response.Classes;
            signal.Cities = response.Cities;
            signal.MedicalInfo = medicalInfo.Data;
            signal.AdditionalInformation = additionalInformation.Data;
        }

        [SignalListener]
        private void GetMedicalInfoSignalOn(GetMedicalInfoSignal signal)
        {
            signal.Info = NannyService.GetChildMedicalInfo(signal.ChildId);
        }

        /// <summary>
        /// Part of a chain of lookups: a city gives schools, a school id gives levels, a level id
        /// gives classes; each handler copies one list from the service response.
        /// </summary>
        [SignalListener]
        private void GetSchoolsByCityOn(GetSchoolsByCitySignal signal)
        {
            signal.Schools = NannyService.GetSchoolsByCity(signal.CityName).Schools;
        }

        [SignalListener]
        private void GetLevelsBySchoolOn(GetLevelsBySchoolSignal signal)
        {
            signal.AvailableLevels = NannyService.GetLevelsBySchool(signal.SchoolId).AvailableLevels;
        }

        [SignalListener]
        private void GetClassesByLevelOn(GetClassesByLevelSignal signal)
        {
            signal.AvailableClasses = NannyService.GetClassesByLevel(signal.LevellId).AvailableClasses;
        }

        [SignalListener]
        private void ChildProfileUpdateSignalOn(ChildProfileUpdateSignal signal)
        {
            var viewModel = signal.UserEntityViewModel;
            // The entity is serialized and sent to "children/{id}", and CurrentChild is rebuilt
            // from the model the server returns.
            var payload = viewModel.Entity.GetChildUpdateString();
            var url = $"{UrlChildren}/{viewModel.Id}";
            var userModel = NannyService.ChildProfileUpdate(url, payload);
            CurrentChild = new ChildEntityViewModel(userModel);

            // A photo is uploaded only if it is set, differs from the SystemDefaultUser resource
            // value and is not accepted by IsValidUri, so a photo already given as a URI is not
            // sent again.
            if (!string.IsNullOrEmpty(viewModel.Photo) &&
                viewModel.Photo != AppResourcesService.Instance.GetValue("SystemDefaultUser") && !viewModel.Photo.IsValidUri())
            {
                try
                {
                    MediaManager.UploadPhotoToServer(UrlChildPhotoUpload, viewModel.Id, viewModel.Photo);
                }
                catch (Exception e)
                {
                    // An upload failure is only reported through SendException; the profile data
                    // has already been saved and the steps below still run.
                    SendException("ParentManager", e.Message);
                }
            }

            // Keeps the Children list in step with the server. When no entry has this Id,
            // signal.UserEntityViewModel stays as the caller sent it; both cases carry the same Id
            // into the reload.
            var child = Children.FirstOrDefault(x => x.Id == viewModel.Id);
            if (child != null)
            {
                child.Entity = userModel;
                child.Photo = viewModel.Photo;
                signal.UserEntityViewModel = child;
            }

            // The child is loaded again from the server. CurrentChild is set on the instance
            // resolved from the container, which overrides the value built from the update
            // response when that instance is this one.
            var response = new ChildEntityViewModel(NannyService.GetChild(signal.UserEntityViewModel.Id).Child);
            var cm = ServiceContainerManager.Default.Resolve<ChilldManager>();
            cm.CurrentChild = response;
            signal.Child = response;
        }

        [SignalListener]
        private void MedicalInfoUpdateSignalOn(MedicalInfoUpdateSignal signal)
        {
            // The medical info is serialized by its extension method and sent for the child;
            // nothing is written back onto the signal.
            var payload = signal.MedicalInfo.GetMedicalInfoUpdateString();
            NannyService.MedicalInfoUpdate(signal.ChildId, payload);
        }

        [SignalListener]
        private void UpdateAdditionalInfoSignalOn(UpdateAdditionalInfoSignal signal)
        {
            var payload = new UpdateAdditionalInfoPayload
            {
                AvailableInfoIds = signal.InfoIds
            };
            // The selected info ids are sent as a JSON body in the shape of
            // UpdateAdditionalInfoPayload.
            var content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");

            NannyService.UpdateAdditionalInfo(signal.ChildId, content);
        }

        [SignalListener]
        private void GetAdditionalInfoSignalOn(GetAdditionalInfoSignal signal)
        {
            signal.AdditionalInformation = NannyService.GetChildAdditionalInfo(signal.ChildId).Data;
        }

        [SignalListener]
        private void GetSiblingsGroupsSignalOn(GetSiblingsGroupsSignal signal)
        {
            // Siblings are looked up for one child, date and day part; only the Siblings list from
            // the response is kept.
            signal.Siblings = NannyService.GetSiblingsGroups(signal.ChildId,
                                                             signal.Date,
                                                             signal.DayPart).Siblings;
        }

        [SignalListener]
        private void GetMonthScheduleSignalOn(GetMonthScheduleSignal signal)
        {
            var url = $"{UrlChildren}/{signal.ChildId}/month-schedule";
            // The month is sent as year and two-digit month with invariant culture, so any date in
            // the ninth month gives "month=<year>-09", whatever the device culture.
            var monthPayload = $"month={signal.MonthDate.ToString("yyyy-MM", CultureInfo.InvariantCulture)}";

            signal.Month = NannyService.GetGroupsMonthSchedule(url, monthPayload);
        }

        [SignalListener]
        private void GetPeriodScheduleSignalOn(GetPeriodScheduleSignal signal)
        {
            signal.PeriodData = NannyService.GetPeriodSchedule(signal.ChildId, signal.Period);
        }

        [SignalListener]
        private void GetParentsScheduleSignalOn(GetParentsScheduleSignal signal)
        {
            signal.PeriodData = NannyService.GetParentsPeriodSchedule(signal.ParentId, signal.Period);
        }

        [SignalListener]
        private void UpdateScheduleStatusSignalOn(UpdateScheduleStatusSignal signal)
        {
            // The TryParse result is ignored. If the Date text does not parse, date stays
            // DateTime.MinValue and that value is still sent as start_date.
            DateTime.TryParse(signal.ScheduleDay.Date, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date);
            var url = $"{UrlChildren}/{UrlUpdateSheduleStatus}";
            // Form-style body. The status is sent as the enum's integer, is_traject as the bool's
            // text ("True" or "False"), and part_type as "morning" when IsMorning is true,
            // otherwise "afternoon".
            var payload = 
                $"id={signal.ScheduleDay.Id}&" +
                $"status={(int)signal.ScheduleStatus}&" +
                $"start_date={date.ToServerDateContent()}&" +
                $"is_traject={signal.ScheduleDay.IsRoute}&" +
                $"child_id={signal.ChildId}&" +
                $"part_type={(signal.IsMorning ? "morning" : "afternoon")}";

            NannyService.UpdateSheduleStatus(url, payload);
        }

        [SignalListener]
        private void UpdateDayScheduleStatusSignalOn(UpdateDayScheduleStatusSignal signal)
        {
            // Same request as UpdateScheduleStatusSignalOn, but the id, date and route flag come
            // from a group schedule entry instead of a schedule day.
            DateTime.TryParse(signal.GroupSchedule.Date, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date);
            var url = $"{UrlChildren}/{UrlUpdateSheduleStatus}";
            var payload =
                $"id={signal.GroupSchedule.Id}&" +
                $"status={(int)signal.ScheduleStatus}&" +
                $"start_date={date.ToServerDateContent()}&" +
                $"is_traject={signal.GroupSchedule.IsRoute}&" +
                $"child_id={signal.ChildId}&" +
                $"part_type={(signal.IsMorning ? "morning" : "afternoon")}";

            NannyService.UpdateSheduleStatus(url, payload);
        }
        
        [SignalListener]
        private void UpdateScheduleEventsSignalOn(UpdateScheduleEventsSignal signal)
        {
            // Passes the events and the parent id straight through; the raw service response is
            // left on the signal.
            signal.Response = NannyService.UpdateScheduleEvents(signal.Events, signal.ParentId);
        }
        
        [SignalListener]
        private void RemoveScheduleEventsSignalOn(RemoveScheduleEventsSignal signal)
        {
            signal.Response = NannyService.RemoveScheduleEvents(signal.Events, signal.ParentId);
        }

        [SignalListener]
        private void ManageScheduleEventsSignalOn(ManageScheduleEventsSignal signal)
        {
            // The events are copied into a list for the request, and AllowExtra tells the service
            // whether extra placement is permitted.
            signal.Response = NannyService.ManageEventsSchedule(signal.ParentId, new ManageEventsRequest
            {
                Events = signal.Events.ToList(),
                AllowExtra = signal.AllowExtraPlacement
            });
        }

        [SignalListener]
        private void GetScheduleEmployeesSignalOn(GetScheduleEmployeesSignal signal)
        {
            // Group ids, date and day part go as a JSON body, and the child id is passed
            // separately.
            var employeesPayload = new GetEmployeesSchedulePayload
            {
                GroupIds = signal.GroupIds,
                Date = signal.Date,
                DayPart = signal.DayOfWeekWithDayPart
            };
            var content = new StringContent(JsonConvert.SerializeObject(employeesPayload), Encoding.UTF8, "application/json");

            signal.Response = NannyService.GetEmployeesSchedule(signal.ChildId, content);
        }
        
        [SignalListener]
        private void GetGroupInfoSingnalOnSignal(GetGroupInfoSingnal signal)
        {
            signal.Response = NannyService.GetGroupInfo(signal.Date,
                                                        signal.DayPart,
                                                        signal.GroupId,
                                                        signal.TrajectId);
        }

        [SignalListener]
        private void SendSignalOnSignal(SendRequestSignal signal)
        {
            // Every field of the signal is forwarded, in this order, as the arguments of one
            // placement request.
            signal.Response = NannyService.SendRequest(signal.GroupId,
                                                       signal.TrajectId,
                                                       signal.DayPart,
                                                       signal.Date,
                                                       signal.ChildId,
                                                       signal.AllowE,
                                                       signal.StartTime,
                                                       signal.EndTime,
                                                       signal.Comment);
        }
        
        [SignalListener]
        private void SendWholeDayRequestOnSignal(SendWholeDayRequestSignal signal)
        {
            // A whole-day request sends the morning and afternoon flags together in one call,
            // unlike the per-day-part SendRequest.
            var payload = new WholeDayRequestModel
            {
                GroupId = signal.GroupId,
                TrajectId = signal.TrajectId,
                ChildId = signal.ChildId,
                Date = signal.Date,
                AllowE = signal.AllowE,
                Comment = signal.Comment,
                Morning = signal.Morning,
                Afternoon = signal.Afternoon
            };
            signal.Response = NannyService.SendWholeDayRequest(payload);
        }
        
        [SignalListener]
        private void RemovePlacementRequestOnSignal(RemovePlacementRequestSignal signal)
        {
            // Removal identifies the request by the same group, route, day part, date and child
            // values used to send it.
            signal.Response = NannyService.RemovePlacementRequest(signal.GroupId,
                                                                  signal.TrajectId,
                                                                  signal.DayPart,
                                                                  signal.Date,
                                                                  signal.ChildId);
        }

        [SignalListener]
        private void GetAddChildDataSignalOn(GetAddChildDataSignal signal)
        {
            // Needs OrganizationManager.CurrentOrganization to be set, which in practice means
            // connecting to an organization comes first.
            var organization = ServiceContainerManager.Default.Resolve<OrganizationManager>().CurrentOrganization.Name;
            var addChildData = NannyService.GetAddChildData(organization);

            // A new list is made on every call, with each returned item wrapped in its own view
            // model.
            signal.TypesOfCareAndLocations = new List<AddChildDataEntityViewModel>();

            foreach (var child in addChildData)
            {
                signal.TypesOfCareAndLocations.Add(new AddChildDataEntityViewModel(child));
            }
        }

        [SignalListener]
        private void CreateChildSignalOn(CreateChildSignal signal)
        {
            var viewModel = signal.ChildEntityViewModel;
            var payload = viewModel.Entity.CreateChildString();
            var userModel = NannyService.CreateChild(payload);
            var childViewModel = new ChildEntityViewModel(userModel);

            // Unlike the update path there is no IsValidUri check, and the upload uses the Id the
            // server just assigned.
            if (!string.IsNullOrEmpty(viewModel.Photo) &&
                viewModel.Photo != AppResourcesService.Instance.GetValue("SystemDefaultUser"))
            {
                try
                {
                    MediaManager.UploadPhotoToServer(UrlChildPhotoUpload, userModel.Id, viewModel.Photo);
                    // The photo is copied onto the view model only after a successful upload; on
                    // failure it keeps whatever the constructor set.
                    childViewModel.Photo = viewModel.Photo;
                }
                catch (Exception e)
                {
                    SendException("ParentManager", e.Message);
                }
            }
            else
            {
                // With no photo, or only the default one, the placeholder resource value is used.
                childViewModel.Photo = AppResourcesService.Instance.GetValue("SystemDefaultUser");
            }

            // Children must not be null here (it is null before connecting and after logout). The
            // new child is added, then the whole collection is replaced by a sorted copy, so
            // anything holding the old collection instance does not see the new order.
            Children.Add(new UserEntityViewModel(childViewModel.Entity));
            Children = new ObservableCollection<UserEntityViewModel>(ChildrenOrderBy(Children));
        }

        [SignalListener]
        private void OnGetBudgets(GetBudgetsSignal signal)
        {
            // One request gives all three budgets for the route and date, each copied onto the
            // signal.
            var response = NannyService.GetBudgets(signal.TrajectId, signal.Date);
            signal.FlexBudget = response.FlexBudget;
            signal.AbsenceBudget = response.AbsenceBudget;
            signal.VacationBudget = response.VacationBudget;
        }

        /// <summary>
        /// Sorts by descending Id and returns a new collection: ids 3, 7, 5 become 7, 5, 3, so the
        /// newest children come first when ids grow over time.
        /// </summary>
        private static ObservableCollection<UserEntityViewModel> ChildrenOrderBy(
            IEnumerable<UserEntityViewModel> collection)
        {
            return new ObservableCollection<UserEntityViewModel>(collection.OrderByDescending((x) => x.Id));
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Null until connecting to an organization succeeds and again after logout; both
        /// assignments replace the instance rather than changing it.
        /// </summary>
        public ObservableCollection<UserEntityViewModel> Children { get; set; }

        public List<string> Genders { get; private set; }
        /// <summary>
        /// The child the profile screens work on. It is replaced by child loads and profile
        /// updates, but not by GetAnotherChildSignal.
        /// </summary>
        public ChildEntityViewModel CurrentChild { get; set; }

        #endregion

        #region Manager references

        /// <summary>
        /// Resolved from the container on every access, not stored in a field.
        /// </summary>
        public MediaManager MediaManager => ServiceContainerManager.Default.Resolve<MediaManager>();

        #endregion

        #region Signal listeners

        [SignalListener(ExecutionStage.Success)]
        private void LogoutSignalSuccess(LogoutSignal signal)
        {
            // Only Children is cleared on logout; CurrentChild and Genders keep their values.
            Children = null;
        }
        
        [SignalListener]
        private void GetPlacementGroupsSignal(GetNewPlacementGroupsSignal signal)
        {
            // Only the Groups list from the nested response is kept for the child and the selected
            // date.
            signal.Groups = NannyService.GetNewPlacementGroups(signal.ChildId, signal.SelectedDate).Response.Groups;
        }
        #endregion
    }
}
