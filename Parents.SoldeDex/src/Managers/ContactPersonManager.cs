/*
 * Keeps the parent's contact people and the role list in memory and answers the signals that list,
 * create, update and remove contact people through NannyService. Connecting to an organization
 * fills both lists; create and update resolve a role id from the role name in Roles, so they
 * depend on that signal having run first. After every local change the list is re-sorted and
 * replaced by a new list. A photo is uploaded only after the person exists on the server, because
 * the upload needs the server id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Communication.Extensions;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Communication.Models.Extensions;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;

namespace Parents.SoldeDex.Managers
{
    public class ContactPersonManager : BaseManager
    {
        /// <summary>
        /// Relative endpoint for photo uploads; the person's server id is passed with it on create
        /// and update.
        /// </summary>
        private const string UrlContactPersonPhotoUpload = "contact-person/upload-image";
        /// <summary>
        /// Base path for updates; the person's id is appended as "contact-person/{id}".
        /// </summary>
        private const string UrlContactPersonUpdate = "contact-person";

        public ContactPersonManager()
        {
            // Filled once here from localized resources, so the strings follow the language active
            // when the manager is built.
            Statuses = new List<string>
            {
                AppResourcesService.Instance.GetValue("StatusActive"),
                AppResourcesService.Instance.GetValue("StatusInactive")
            };

            Genders = new List<string>
            {
                AppResourcesService.Instance.GetValue("GenderNotSpecified"),
                AppResourcesService.Instance.GetValue("AdultFemale"),
                AppResourcesService.Instance.GetValue("AdultMale")
            };
        }

        public List<ContactPersonEntityViewModel> ContactPersons
        {
            get;
            set;
        }

        public List<string> Statuses
        {
            get;
            private set;
        }

        public List<RoleEntityViewModel> Roles
        {
            get;
            private set;
        }

        public List<string> Genders
        {
            get;
            private set;
        }

        public MediaManager MediaManager => ServiceContainerManager.Default.Resolve<MediaManager>();

        public ParentManager ParentManager => ServiceContainerManager.Default.Resolve<ParentManager>();

        #region Signals

        /// <summary>
        /// Runs after the connect signal has been handled, and takes the contact people (sorted)
        /// and the roles it carries.
        /// </summary>
        [SignalListener(ExecutionStage.After)]
        private void ConnectToOrganizationSignalSuccess(ConnectToOrganizationSignal signal)
        {
            ContactPersons = PersonsOrderBy(signal.ContactPersons);
            Roles = signal.Roles;
        }

        /// <summary>
        /// Creates the person on the server, then adds the returned model to the local list, not
        /// the signal's view model.
        /// </summary>
        [SignalListener(ExecutionStage.On)]
        private void ContactPersonCreateSignalOn(ContactPersonCreateSignal signal)
        {
            ContactPersonEntityViewModel viewModel = signal.ContactPerson;
            // Create needs the parent's id and a role id; GetRoleId gives 0 when the role name
            // matches no role.
            viewModel.ParentId = ParentManager.ParentProfile.Id;
            viewModel.RoleId = GetRoleId(viewModel.RoleName);
            string personString = viewModel.Entity.CreateContactPersonString();
            ContactPersonModel model = NannyService.ContactPersonCreate(personString);

            ContactPersonEntityViewModel item = new ContactPersonEntityViewModel(model);

            // A photo is uploaded only when one was picked and it is not the default placeholder;
            // otherwise the new item shows the placeholder.
            if (!string.IsNullOrEmpty(viewModel.Photo) &&
                !string.Equals(viewModel.Photo, AppResourcesService.Instance.GetValue("SystemDefaultUser")))
            {
                try
                {
                    MediaManager.UploadPhotoToServer(UrlContactPersonPhotoUpload, model.Id, viewModel.Photo);
                    item.Photo = viewModel.Photo;
                }
                catch (Exception ex)
                {
                    // A failed upload is reported but does not stop the create; the item is still
                    // added, without the picked photo.
                    SendException("ParentManager", ex.Message);
                }
            }
            else
            {
                item.Photo = AppResourcesService.Instance.GetValue("SystemDefaultUser");
            }

            ContactPersons.Add(item);
            // Re-sorting builds a new list, so holders of the old ContactPersons reference do not
            // see the new order.
            ContactPersons = PersonsOrderBy(ContactPersons);
        }

        /// <summary>
        /// Sends the update to "contact-person/{id}", may upload a new photo, then refreshes the
        /// matching local item.
        /// </summary>
        [SignalListener(ExecutionStage.On)]
        private void ContactPersonUpdateSignalOn(ContactPersonUpdateSignal signal)
        {
            ContactPersonEntityViewModel viewModel = signal.ContactPerson;
            viewModel.RoleId = GetRoleId(viewModel.RoleName);
            string personString = viewModel.Entity.UpdateContactPersonString();
            string urlRequest = $"{UrlContactPersonUpdate}/{viewModel.Id}";

            ContactPersonModel model = NannyService.ContactPersonUpdate(urlRequest, personString);
            // Upload happens only for a non-empty, non-default photo for which IsValidUri is
            // false, so a value that already passes as a URI is not uploaded again.
            if (!string.IsNullOrEmpty(viewModel.Photo) &&
                !string.Equals(viewModel.Photo, AppResourcesService.Instance.GetValue("SystemDefaultUser")) && !viewModel.Photo.IsValidUri())
            {
                try
                {
                    MediaManager.UploadPhotoToServer(UrlContactPersonPhotoUpload, model.Id, viewModel.Photo);
                }
                catch (Exception ex)
                {
                    SendException("ParentManager", ex.Message);
                }
            }

            // If no local item has this id, nothing local changes and the signal keeps its own
            // view model.
            ContactPersonEntityViewModel item = ContactPersons.FirstOrDefault(x => x.Id == viewModel.Id);
            if (item != null)
            {
                // The photo from the signal is read first and kept on the item, instead of relying
                // on the server model that replaces Entity.
                var photo = viewModel.Photo;
                item.Entity = model;
                item.Photo = photo;
                signal.ContactPerson = item;
            }

            ContactPersons = PersonsOrderBy(ContactPersons);
        }

        /// <summary>
        /// Removal only passes the server response back; the local ContactPersons list is not
        /// changed here.
        /// </summary>
        [SignalListener(ExecutionStage.On)]
        private void RemoveContactPersonSignalOn(RemoveContactPersonSignal signal)
        {
            signal.Response = NannyService.RemoveContactPerson(signal.ParentId, signal.ContactPersonId);
        }

        [SignalListener(ExecutionStage.On)]
        private void GetContactPersonsSignalOn(GetContactPersonsSignal signal)
        {
            var response = NannyService.GetContactPersons(signal.ParentId);
            // The signal always gets a new list, left empty when the response carries no contact
            // people.
            signal.ContactPersons = new List<ContactPersonEntityViewModel>();

            if (response.ContactPersons != null)
            {
                foreach (ContactPersonModel model in response.ContactPersons)
                {
                    signal.ContactPersons.Add(new ContactPersonEntityViewModel(model));
                }
            }
        }

        #endregion

        /// <summary>
        /// Sort keys in order: main parent, then second parent, then active status, then name A–Z;
        /// true sorts before false. Example: an active Ann and an inactive main parent Zoe sort as
        /// Zoe, Ann.
        /// </summary>
        private static List<ContactPersonEntityViewModel> PersonsOrderBy(
            List<ContactPersonEntityViewModel> collection)
        {
            return collection.OrderByDescending(x => x.IsMainParent)
                .ThenByDescending(x => x.IsSecondParent)
                .ThenByDescending(x => string.Equals(x.StatusName, AppResourcesService.Instance.GetValue("StatusActive")))
                .ThenBy(x => x.FullName).ToList();
        }

        /// <summary>
        /// Exact, case-sensitive name match; yields 0 when no role matches.
        /// </summary>
        private int GetRoleId(string roleName)
        {
            return Roles.FirstOrDefault(x => string.Equals(x.Name, roleName))?.Id ?? 0;
        }
    }
}
