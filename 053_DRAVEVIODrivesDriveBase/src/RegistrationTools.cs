/*
 * Looks up or creates the records a drive registration needs, registers drives, starts the
 * registration workflow and reads back registered drive details. Each operation takes a fresh data
 * access object from Factory, and most pass the stored _profile as the acting user. The mapper set
 * in the constructor converts between this layer's types and the DRAVEVIO.BELVIVAN.Data types in
 * both directions. CreateLocations reads regData.Site.ID, so the site must already carry its ID,
 * and it writes building and room IDs back onto regData.Drives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.BELVIVAN.ADAM;
using DRAVEVIO.BELVIVAN.Calculations;
using DRAVEVIO.BELVIVAN.Data;
using DRAVEVIO.BELVIVAN.ServiceEventDB;
using DRAVEVIO.BELVIVAN.ServiceLayer;
using DRAVEVIO.BELVIVAN.Workflow;
using AutoMapper;

namespace DRAVEVIO.Drives.DriveBase
{
    public class RegistrationTools
    {
        private readonly IMapper _mapper;
        private readonly IADAMDAL _adamdal;

        /// <summary>
        /// Gets or sets the profile.
        /// </summary>
        /// <value>
        /// The profile.
        /// </value>
        private UserProfile _profile { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationTools"/> class.
        /// </summary>
        /// <param name="profile">Current user.</param>
        /// <param name="mapper">The mapper.</param>
        /// <param name="adamdal">The ADAM data access layer.</param>
        public RegistrationTools(UserProfile profile, IMapper mapper, IADAMDAL adamdal)
        {
            // Only mapper and adamdal are checked; profile may be null and is then passed on
            // unchanged to every data access call that takes _profile.
            if (mapper == null)
            {
                throw new ArgumentNullException("mapper");
            }

            if (adamdal == null)
            {
                throw new ArgumentNullException("adamdal");
            }

            _profile = profile;
            _mapper = mapper;
            _adamdal = adamdal;
        }

        /// <summary>
        /// Gets the contact id for registration.
        /// </summary>
        /// <param name="endCustomerId">The end customer id.</param>
        /// <param name="endCustomerContact">The end customer contact.</param>
        /// <returns>Contact id.</returns>
        public string GetContactIdForRegistration(string endCustomerId, Contact endCustomerContact)
        {
            // The result out value is filled by the lookup and then by the create, but neither is
            // read or returned.
            DRAVEVIO.BELVIVAN.Data.Result result = null;
            string contactId = string.Empty;
            var contactDal = Factory.GetContactDAL();
            if (endCustomerContact != null)
            {
                List<DRAVEVIO.BELVIVAN.Data.Contact> contacts = contactDal.GetContactListByEndCustomer(endCustomerId, out result);
                // A null or empty contact list falls through to creating a new contact below.
                if (contacts != null && contacts.Any())
                {
                    DRAVEVIO.BELVIVAN.Data.Contact existing = contacts.FirstOrDefault(c => 
                        c.Email.Equals(endCustomerContact.Email, StringComparison.InvariantCultureIgnoreCase));
                    if (existing != null)
                    {
                        contactId = existing.ContactId;
                    }
                }
            }

            // A new contact is created only when no email match was found. If endCustomerContact
            // is null, or CreateContact returns null, the method returns an empty string.
            if (string.IsNullOrEmpty(contactId) && endCustomerContact != null)
            {
                DRAVEVIO.BELVIVAN.Data.Contact newContact = contactDal.CreateContact(_mapper.Map<Contact, 
                    DRAVEVIO.BELVIVAN.Data.Contact>(endCustomerContact), endCustomerId, out result);
                if (newContact != null)
                {
                    contactId = newContact.ContactId;
                }
            }

            return contactId;
        }

        /// <summary>
        /// Copies the address details.
        /// </summary>
        /// <param name="endCustomer">The end customer.</param>
        /// <param name="site">The site.</param>
        public void CopyAddressDetails(RegistrationCompany endCustomer, RegistrationSite site)
        {
            // A null site leaves the company unchanged. Note that the site's StreetAddress goes
            // into the company's Street.
            if (site != null)
            {
                endCustomer.City = site.City;
                endCustomer.Country = site.Country;
                endCustomer.PostalCode = site.PostalCode;
                endCustomer.Region = site.Region;
                endCustomer.Street = site.StreetAddress;
            }
        }
        
        /// <summary>
        /// Creates the new company.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <returns>The id of a company.</returns>
        public string CreateNewCompany(RegistrationCompany company)
        {
            var companyDal = Factory.GetCompanyDAL();
            string companyId = string.Empty;
            if (company != null)
            {
                // The company is mapped before the lookup, but the mapped copy is used only if no
                // existing company is found.
                var comp = _mapper.Map<RegistrationCompany, DRAVEVIO.BELVIVAN.Data.Company>(company);

                // An existing company is found by country and name for the current profile. If any
                // match, the first one's ID is returned and nothing is created.
                List<DRAVEVIO.BELVIVAN.Data.Company> existingCompanies = companyDal.GetCompanyList(company.Country, company.Name, _profile);
                if (existingCompanies != null && existingCompanies.Any())
                {
                    companyId = existingCompanies.First().CompanyId;
                }
                else
                {
                    // Returns an empty string if the company argument is null or CreateCompany
                    // returns null.
                    DRAVEVIO.BELVIVAN.Data.Company newCompany = companyDal.CreateCompany(comp, _profile);
                    if (newCompany != null)
                    {
                        companyId = newCompany.CompanyId;
                    }
                }
            }

            return companyId;
        }

        /// <summary>
        /// Creates the new site.
        /// </summary>
        /// <param name="site">The site.</param>
        /// <returns>Id of a finstance site.</returns>
        public string CreateNewSite(RegistrationSite site)
        {
            // Unlike companies and contacts, sites are not looked up first: every non-null site
            // creates a new site record.
            string siteId = string.Empty;
            var siteDal = Factory.GetSiteDAL();
            if (site != null)
            {
                var st = _mapper.Map<RegistrationSite, DRAVEVIO.BELVIVAN.Data.Site>(site);

                DRAVEVIO.BELVIVAN.Data.Site newSite = siteDal.CreateSite(st, _profile);
                if (newSite != null)
                {
                    siteId = newSite.ID;
                }
            }

            return siteId;
        }

        /// <summary>
        /// Gets the existing building.
        /// </summary>
        /// <param name="buildingName">Name of the building.</param>
        /// <param name="siteID">The site identifier.</param>
        /// <returns>Building or null.</returns>
        public DRAVEVIO.BELVIVAN.Data.Building getExistingBuilding(string buildingName, string siteID)
        {
            var locDal = Factory.GetLocationDAL();
            DRAVEVIO.BELVIVAN.Data.Result res;
            // The result out value is not checked. The buildings are those listed for the given
            // site.
            List<DRAVEVIO.BELVIVAN.Data.Building> bList = locDal.GetLocationListBySite(siteID, _profile, out res);
            // The == on strings compares by exact, case-sensitive value, so "Hall A" does not
            // match "hall a".
            DRAVEVIO.BELVIVAN.Data.Building bldg = bList.FirstOrDefault(b => b.Name == buildingName);
            if (bldg != null)
            {
                return bldg;
            }

            return null;
        }

        /// <summary>
        /// Gets the existing room.
        /// </summary>
        /// <param name="buildingID">The building identifier.</param>
        /// <param name="roomName">Name of the room.</param>
        /// <param name="siteID">The site identifier.</param>
        /// <returns>Room or null.</returns>
        public DRAVEVIO.BELVIVAN.Data.Room getExistingRoom(string buildingID, string roomName, string siteID)
        {
            var locDal = Factory.GetLocationDAL();
            DRAVEVIO.BELVIVAN.Data.Result res;
            // This fetches all buildings of the site, then narrows to the one with the given ID,
            // then looks in its Rooms for the exact room name. It returns null if the building is
            // missing, has no rooms, or has no such room.
            List<DRAVEVIO.BELVIVAN.Data.Building> bList = locDal.GetLocationListBySite(siteID, _profile, out res);
            DRAVEVIO.BELVIVAN.Data.Building bldg = bList.FirstOrDefault(b => b.ID == buildingID);
            if (bldg != null && bldg.Rooms != null)
            {
                DRAVEVIO.BELVIVAN.Data.Room room = bldg.Rooms.FirstOrDefault(r => r.Name == roomName);
                if (room != null)
                {
                    return room;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the building.
        /// </summary>
        /// <param name="building">The building.</param>
        /// <param name="siteId">The site identifier.</param>
        /// <param name="user">The user.</param>
        /// <param name="result">The result.</param>
        /// <returns>Building object.</returns>
        public DRAVEVIO.BELVIVAN.Data.Building createBuilding(DRAVEVIO.BELVIVAN.Data.Building building, string siteId, UserProfile user, out DRAVEVIO.BELVIVAN.Data.Result result)
        {
            var locDal = Factory.GetLocationDAL();
            // This is a direct pass-through that acts as the given user rather than the stored
            // _profile.
            return locDal.CreateBuilding(building, siteId, user, out result);
        }

        /// <summary>
        /// Creates the room.
        /// </summary>
        /// <param name="parentBuilding">The parent building.</param>
        /// <param name="room">The room.</param>
        /// <param name="siteId">The site identifier.</param>
        /// <param name="user">The user.</param>
        /// <param name="result">The result.</param>
        /// <returns>Room object.</returns>
        public DRAVEVIO.BELVIVAN.Data.Room createRoom(DRAVEVIO.BELVIVAN.Data.Building parentBuilding, DRAVEVIO.BELVIVAN.Data.Room room, string siteId, UserProfile user, out DRAVEVIO.BELVIVAN.Data.Result result)
        {
            var locDal = Factory.GetLocationDAL();
            // This is a direct pass-through that acts as the given user rather than the stored
            // _profile.
            return locDal.CreateRoom(parentBuilding, room, siteId, user, out result);
        }

        /// <summary>
        /// Creates the locations.
        /// If building or room does not exist, then they are created.
        /// </summary>
        /// <param name="building">The building.</param>
        /// <param name="room">The room.</param>
        /// <param name="parentBuildingId">The parent building id.</param>
        /// <param name="regData">The registration data.</param>
        public void CreateLocations(Building building, Room room, string parentBuildingId, DRAVEVIO.BELVIVAN.Data.RegistrationData regData)
        {
            // The results from CreateLocation land here but are not inspected or returned.
            List<DRAVEVIO.BELVIVAN.Data.Result> listOfResults = null;
            List<DRAVEVIO.BELVIVAN.Data.Building> buildings = new List<DRAVEVIO.BELVIVAN.Data.Building>();
            List<DRAVEVIO.BELVIVAN.Data.Room> rooms = new List<DRAVEVIO.BELVIVAN.Data.Room>();

            // set building's properties
            if (building != null && !string.IsNullOrEmpty(building.Name))
            {
                // Only the name is copied into a new data object, so other fields of the incoming
                // building are not stored.
                buildings.Add(new DRAVEVIO.BELVIVAN.Data.Building { Name = building.Name });
            }

            // set room's properties
            if (room != null && !string.IsNullOrEmpty(room.Name))
            {
                // The room's parent is the parentBuildingId argument, not the ID of the building
                // created below.
                rooms.Add(new DRAVEVIO.BELVIVAN.Data.Room { Name = room.Name, ParentBuilding = parentBuildingId });
            }

            // data is ok i.e. building object is not empty                           
            if (buildings.Any())
            {
                // Nothing is stored unless a named building was given. A room with no building is
                // dropped.
                var location = Factory.GetLocationDAL();
                List<DRAVEVIO.BELVIVAN.Data.Building> storedBuildings;

                // if rooms are provided, create them as well
                if (rooms.Any())
                {
                    // The drive location list is always empty. The two branches differ only in
                    // passing the room list or null.
                    storedBuildings = location.CreateLocation(buildings, rooms, new List<DRAVEVIO.BELVIVAN.Data.DriveLocation>(), regData.Site.ID, _profile, out listOfResults);
                }
                else
                {
                    storedBuildings = location.CreateLocation(buildings, null, new List<DRAVEVIO.BELVIVAN.Data.DriveLocation>(), regData.Site.ID, _profile, out listOfResults);
                }

                if (storedBuildings.Any())
                {
                    // Only the first stored building is used to update the drives.
                    var myBuilding = storedBuildings.FirstOrDefault();

                    // update regdata building and room id
                    if (regData.Drives != null)
                    {
                        foreach (var drive in regData.Drives)
                        {
                            // Every drive gets the same building ID. The room ID is set from the
                            // building's first room only when it has rooms; otherwise each drive
                            // keeps its earlier RoomID.
                            drive.BuildingID = myBuilding.ID;
                            if (myBuilding.Rooms != null && myBuilding.Rooms.Any())
                            {
                                drive.RoomID = myBuilding.Rooms.FirstOrDefault().ID;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers the drives.
        /// </summary>
        /// <param name="regData">The registration data.</param>
        /// <param name="registererEmail">Registerer's email.</param>
        /// <returns>List of results with status messages.</returns>
        public List<Result> RegisterDrives(DRAVEVIO.BELVIVAN.Data.RegistrationData regData, string registererEmail)
        {
            List<DRAVEVIO.BELVIVAN.Data.Result> results = new List<DRAVEVIO.BELVIVAN.Data.Result>();

            // A new profile with role "MOBI" and the given email is used instead of the stored
            // _profile.
            var appUser = new UserProfile { UserRole = "MOBI", Email = registererEmail };
            // The empty list created above is replaced by the DAL's list, which is then mapped to
            // this layer's Result type.
            results = Factory.GetDriveSearchDAL().RegisterDrives(regData, appUser);

            return _mapper.Map<List<DRAVEVIO.BELVIVAN.Data.Result>, List<Result>>(results);
        }

        /// <summary>
        /// Registers the drives.
        /// </summary>
        /// <param name="regData">The registration data.</param>
        /// <param name="user">User profile.</param>
        /// <param name="application">Calling application.</param>
        /// <returns>
        /// List of results with status messages.
        /// </returns>
        public List<Result> RegisterDrives(DRAVEVIO.BELVIVAN.Data.RegistrationData regData, UserProfile user, string application)
        {
            List<DRAVEVIO.BELVIVAN.Data.Result> results = new List<DRAVEVIO.BELVIVAN.Data.Result>();

            var drvDal = Factory.GetDriveSearchDAL();
            // This overwrites the role on the caller's own profile object, so the caller sees
            // UserRole "MOBI" after the call returns.
            user.UserRole = "MOBI";
            results = drvDal.RegisterDrivesV2(regData, user, application);

            return _mapper.Map<List<DRAVEVIO.BELVIVAN.Data.Result>, List<Result>>(results);
        }

        /// <summary>
        /// Starts the registration workflow.
        /// </summary>
        /// <param name="regData">The registration data.</param>
        /// <param name="registererEmail">The registerer email.</param>
        /// <param name="registererName">Registerer name.</param>
        public void StartRegistrationWorkflow(DRAVEVIO.BELVIVAN.Data.RegistrationData regData, string registererEmail, string registererName)
        {
            // The registerer is looked up by email through the ADAM data access layer. A found
            // profile selects the profile overload of the workflow; otherwise the raw email and
            // name are passed.
            DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile user = _adamdal.GetUserData(registererEmail);
            IRegWorkflow wkFlow = new RegWorkflow();
            if (user != null)
            {
                wkFlow.StartRegistrationWorkflow(regData, user);
            }
            else
            {
                wkFlow.StartRegistrationWorkflow(regData, registererEmail, registererName);
            }
        }

        /// <summary>
        /// Starts the registration workflow.
        /// </summary>
        /// <param name="regData">The registration data.</param>
        /// <param name="profile">User profile.</param>
        public void StartRegistrationWorkflow(DRAVEVIO.BELVIVAN.Data.RegistrationData regData, UserProfile profile)
        {
            // A null profile starts no workflow and reports nothing.
            if (profile != null)
            {
                IRegWorkflow wkFlow = new RegWorkflow();
                wkFlow.StartRegistrationWorkflow(regData, profile);
            }
        }

        /// <summary>
        /// Creates the registration event.
        /// </summary>
        /// <param name="regData">The registration data.</param>
        /// <returns>Bool.</returns>
        public bool createRegistrationEvent(DRAVEVIO.BELVIVAN.Data.RegistrationData regData)
        {
            if (regData != null)
            {
                try
                {
                    // Only the first drive's serial and type code are recorded. An empty drive
                    // list makes driveItem null, the next access throws, and the catch returns
                    // false.
                    var driveItem = regData.Drives.FirstOrDefault();
                    ServiceEventContext ctx = new ServiceEventContext();
                    // At most one "Registration" event is kept per serial. If one exists, nothing
                    // is written and the method still returns true, so a repeat call for the same
                    // serial returns true.
                    if (ctx.ServiceEventSet.FirstOrDefault(e => e.SerialNumber == driveItem.Serial && e.EventType == "Registration") == null)
                    {
                        var newEvent = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceEvent();
                        // Providers are matched by the registerer's name. A missing provider is
                        // saved at once, before the event is added.
                        var provider = ctx.ServiceProviderSet.FirstOrDefault(p => p.Name == regData.Registerer.Name);

                        if (provider == null)
                        {
                            var newProvider = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceProvider();
                            newProvider.Country = regData.Registerer.Country;
                            newProvider.Name = regData.Registerer.Name;
                            ctx.ServiceProviderSet.Add(newProvider);
                            ctx.SaveChanges();
                            newEvent.ServiceProvider = newProvider;
                        }
                        else
                        {
                            newEvent.ServiceProvider = provider;
                        }

                        // Engineers are matched by the registerer's email. A new engineer is only
                        // attached to the event and is not added to its set separately.
                        var fse = ctx.FieldServiceEngineerSet.FirstOrDefault(e => e.Email == regData.Registerer.Email);

                        if (fse == null)
                        {
                            var newFSE = new DRAVEVIO.BELVIVAN.ServiceEventDB.FieldServiceEngineer();
                            newFSE.Email = regData.Registerer.Email;
                            newFSE.Name = regData.Registerer.Name;
                            newEvent.FieldServiceEngineer = newFSE;
                        }
                        else
                        {
                            newEvent.FieldServiceEngineer = fse;
                        }

                        newEvent.EventType = "Registration";
                        // Both dates use local time from DateTime.Now.
                        newEvent.Created = DateTime.Now;
                        newEvent.ReportingDate = DateTime.Now;
                        newEvent.ReportType = "Other";
                        newEvent.SerialNumber = driveItem.Serial;
                        newEvent.TypeCode = driveItem.TypeCode;
                        ctx.ServiceEventSet.Add(newEvent);
                        ctx.SaveChanges();
                    }

                    return true;
                }
                catch (Exception)
                {
                    // Any failure while reading or saving yields false, and the exception is not
                    // passed on. A null regData also returns false.
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the registered drives.
        /// </summary>
        /// <param name="registeredSerials">The registered serials.</param>
        /// <param name="messages">The messages.</param>
        /// <returns>Drives.</returns>
        public List<RegisteredDrive> GetRegisteredDrives(List<string> registeredSerials, out List<Result> messages)
        {
            List<RegisteredDrive> drives = new List<RegisteredDrive>();
            List<DRAVEVIO.BELVIVAN.Data.Result> listOfResults = null;

            // The positional flags are passed as given, and the DAL's messages come back through
            // listOfResults.
            var regInfo = Factory.GetDriveSearchDAL().GetDriveBasicDetailsBySerial(
                registeredSerials, false, false, true, false, false, _profile, out listOfResults);

            // set drive data to return object
            foreach (var drive in regInfo)
            {
                // This runs on each drive before drive.PMKits is mapped into the returned object.
                MaintenanceCalc.GetPMKitsForDrive(drive);
                drives.Add(new RegisteredDrive
                {
                    SerialNumber = drive.SerialNumber,
                    PMKits = _mapper.Map<List<DRAVEVIO.BELVIVAN.Data.PMKit>, List<PMKit>>(drive.PMKits),
                    WarrantyInfo = _mapper.Map<DRAVEVIO.BELVIVAN.Data.Drive, WarrantyInfo>(drive),
                    RegStatus = drive.RegStatusValue
                });
            }

            // The messages are mapped even when regInfo is empty, so the caller always gets the
            // DAL's result list in this layer's Result type.
            messages = _mapper.Map<List<DRAVEVIO.BELVIVAN.Data.Result>, List<Result>>(listOfResults);

            return drives;
        }
    }
}
