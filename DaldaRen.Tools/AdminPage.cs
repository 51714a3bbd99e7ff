using System;
using System.Web.Security;
using System.Runtime.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DaldaRen.Tools
{
    /// <summary>
    /// Only the session-state marker interface is implemented; the class has no page base type.
    /// Every member reads or writes HttpContext.Current.Session, so an instance must be created
    /// inside an ASP.NET request whose session is available. Otherwise the access throws a
    /// NullReferenceException.
    /// </summary>
    public class AdminPage : System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Gets or sets the current user.
        /// </summary>
        protected internal Base_User currentUser;
        /// <summary>
        /// Initializes a new instance of the <see cref="AdminPage"/> class.
        /// </summary>
        public AdminPage()
        {
            // The constructor runs the load at once, so just creating an AdminPage touches the
            // session. Callers have no separate load step to trigger.
            AdminPage_Load();
        }
        #region Method
        /// <summary>
        /// Admins the page_ load.
        /// </summary>
        protected void AdminPage_Load()
        {
            // currentUser mirrors whatever Base_User is already stored under the CurrentUser
            // session key. Nothing here logs a user in or builds one.
            currentUser = GetCurrentUser();
            // A null result leaves the session as it was and currentUser null. Members that use
            // currentUser must handle the no-user case themselves.
            if (currentUser == null)
            {
            }
            else
            {
                // Stores the same object back under the same key, so for the rest of the request
                // the session entry and currentUser hold one reference. The key string must match
                // the one read in GetCurrentUser.
                System.Web.HttpContext.Current.Session["CurrentUser"] = currentUser;
            }
        }
        #endregion

        #region Methods & Function
        /// <summary>
        /// Gets the current user.
        /// </summary>
        /// <returns></returns>
        public static Base_User GetCurrentUser()
        {
            // The as cast gives null both when the key is missing and when it holds some other
            // type. A wrong object in the session therefore reads as no user instead of throwing.
            var currentUser= System.Web.HttpContext.Current.Session["CurrentUser"] as AdminPage.Base_User;
            if(currentUser!=null)
            {
                return currentUser;
            }
            return null;
        }

        #region User
        #region Attribute
        /// <summary>
        /// Every member is a private auto-property marked DataMember. Code outside Base_User,
        /// including AdminPage, cannot read or set them. Data contract serialization can, because
        /// it includes private members that carry DataMember. Members are serialized under their
        /// declared names, underscore included, so renaming one changes the serialized form, and
        /// older data will no longer fill it. The int? and DateTime? members come back null when
        /// absent from the data, not 0 or DateTime.MinValue.
        /// </summary>
        [DataContract]
        public class Base_User
        {
            /// <summary>
            /// Gets or sets the _ user id.
            /// </summary>
            /// <value>The _ user id.</value>
            [DataMember]
            private string _UserId { get; set; }
            /// <summary>
            /// Gets or sets the _ en code.
            /// </summary>
            /// <value>The _ en code.</value>
            [DataMember]
            private string _EnCode { get; set; }
            /// <summary>
            /// Gets or sets the _ account.
            /// </summary>
            /// <value>The _ account.</value>
            [DataMember]
            private string _Account { get; set; }
            /// <summary>
            /// Gets or sets the _ password.
            /// </summary>
            /// <value>The _ password.</value>
            [DataMember]
            private string _Password { get; set; }
            /// <summary>
            /// Gets or sets the _ secretkey.
            /// </summary>
            /// <value>The _ secretkey.</value>
            [DataMember]
            private string _Secretkey { get; set; }
            /// <summary>
            /// Gets or sets the _ name of the real.
            /// </summary>
            /// <value>The _ name of the real.</value>
            [DataMember]
            private string _RealName { get; set; }
            /// <summary>
            /// Gets or sets the _ name of the nick.
            /// </summary>
            /// <value>The _ name of the nick.</value>
            [DataMember]
            private string _NickName { get; set; }
            /// <summary>
            /// Gets or sets the _ head icon.
            /// </summary>
            /// <value>The _ head icon.</value>
            [DataMember]
            private string _HeadIcon { get; set; }
            /// <summary>
            /// Gets or sets the _ quick query.
            /// </summary>
            /// <value>The _ quick query.</value>
            [DataMember]
            private string _QuickQuery { get; set; }
            /// <summary>
            /// Gets or sets the _ simple spelling.
            /// </summary>
            /// <value>The _ simple spelling.</value>
            [DataMember]
            private string _SimpleSpelling { get; set; }
            /// <summary>
            /// Gets or sets the _ gender.
            /// </summary>
            /// <value>The _ gender.</value>
            [DataMember]
            private int? _Gender { get; set; }
            /// <summary>
            /// Gets or sets the _ birthday.
            /// </summary>
            /// <value>The _ birthday.</value>
            [DataMember]
            private DateTime? _Birthday { get; set; }
            /// <summary>
            /// Gets or sets the _ mobile.
            /// </summary>
            /// <value>The _ mobile.</value>
            [DataMember]
            private string _Mobile { get; set; }
            /// <summary>
            /// Gets or sets the _ telephone.
            /// </summary>
            /// <value>The _ telephone.</value>
            [DataMember]
            private string _Telephone { get; set; }
            /// <summary>
            /// Gets or sets the _ email.
            /// </summary>
            /// <value>The _ email.</value>
            [DataMember]
            private string _Email { get; set; }
            /// <summary>
            /// Gets or sets the _ OICQ.
            /// </summary>
            /// <value>The _ OICQ.</value>
            [DataMember]
            private string _OICQ { get; set; }
            /// <summary>
            /// Gets or sets the _ we chat.
            /// </summary>
            /// <value>The _ we chat.</value>
            [DataMember]
            private string _WeChat { get; set; }
            /// <summary>
            /// Gets or sets the _ MSN.
            /// </summary>
            /// <value>The _ MSN.</value>
            [DataMember]
            private string _MSN { get; set; }
            /// <summary>
            /// Gets or sets the _ manager id.
            /// </summary>
            /// <value>The _ manager id.</value>
            [DataMember]
            private string _ManagerId { get; set; }
            /// <summary>
            /// Gets or sets the _ manager.
            /// </summary>
            /// <value>The _ manager.</value>
            [DataMember]
            private string _Manager { get; set; }
            /// <summary>
            /// Gets or sets the _ organize id.
            /// </summary>
            /// <value>The _ organize id.</value>
            [DataMember]
            private string _OrganizeId { get; set; }
            /// <summary>
            /// Gets or sets the _ department id.
            /// </summary>
            /// <value>The _ department id.</value>
            [DataMember]
            private string _DepartmentId { get; set; }
            /// <summary>
            /// Gets or sets the _ role id.
            /// </summary>
            /// <value>The _ role id.</value>
            [DataMember]
            private string _RoleId { get; set; }
            /// <summary>
            /// Gets or sets the _ duty id.
            /// </summary>
            /// <value>The _ duty id.</value>
            [DataMember]
            private string _DutyId { get; set; }
            /// <summary>
            /// Gets or sets the _ name of the duty.
            /// </summary>
            /// <value>The _ name of the duty.</value>
            [DataMember]
            private string _DutyName { get; set; }
            /// <summary>
            /// Gets or sets the _ post id.
            /// </summary>
            /// <value>The _ post id.</value>
            [DataMember]
            private string _PostId { get; set; }
            /// <summary>
            /// Gets or sets the _ name of the post.
            /// </summary>
            /// <value>The _ name of the post.</value>
            [DataMember]
            private string _PostName { get; set; }
            /// <summary>
            /// Gets or sets the _ work group id.
            /// </summary>
            /// <value>The _ work group id.</value>
            [DataMember]
            private string _WorkGroupId { get; set; }
            /// <summary>
            /// Gets or sets the _ security level.
            /// </summary>
            /// <value>The _ security level.</value>
            [DataMember]
            private int? _SecurityLevel { get; set; }
            /// <summary>
            /// Gets or sets the _ user on line.
            /// </summary>
            /// <value>The _ user on line.</value>
            [DataMember]
            private int? _UserOnLine { get; set; }
            /// <summary>
            /// Gets or sets the _ open id.
            /// </summary>
            /// <value>The _ open id.</value>
            [DataMember]
            private int? _OpenId { get; set; }
            /// <summary>
            /// Gets or sets the _ question.
            /// </summary>
            /// <value>The _ question.</value>
            [DataMember]
            private string _Question { get; set; }
            /// <summary>
            /// Gets or sets the _ answer question.
            /// </summary>
            /// <value>The _ answer question.</value>
            [DataMember]
            private string _AnswerQuestion { get; set; }
            /// <summary>
            /// Gets or sets the _ check on line.
            /// </summary>
            /// <value>The _ check on line.</value>
            [DataMember]
            private int? _CheckOnLine { get; set; }
            /// <summary>
            /// Gets or sets the _ allow start time.
            /// </summary>
            /// <value>The _ allow start time.</value>
            [DataMember]
            private DateTime? _AllowStartTime { get; set; }
            /// <summary>
            /// Gets or sets the _ allow end time.
            /// </summary>
            /// <value>The _ allow end time.</value>
            [DataMember]
            private DateTime? _AllowEndTime { get; set; }
            /// <summary>
            /// Gets or sets the _ lock start date.
            /// </summary>
            /// <value>The _ lock start date.</value>
            [DataMember]
            private DateTime? _LockStartDate { get; set; }
            /// <summary>
            /// Gets or sets the _ lock end date.
            /// </summary>
            /// <value>The _ lock end date.</value>
            [DataMember]
            private DateTime? _LockEndDate { get; set; }
            /// <summary>
            /// Gets or sets the _ first visit.
            /// </summary>
            /// <value>The _ first visit.</value>
            [DataMember]
            private DateTime? _FirstVisit { get; set; }
            /// <summary>
            /// Gets or sets the _ previous visit.
            /// </summary>
            /// <value>The _ previous visit.</value>
            [DataMember]
            private DateTime? _PreviousVisit { get; set; }
            /// <summary>
            /// Gets or sets the _ last visit.
            /// </summary>
            /// <value>The _ last visit.</value>
            [DataMember]
            private DateTime? _LastVisit { get; set; }
            /// <summary>
            /// Gets or sets the _ log on count.
            /// </summary>
            /// <value>The _ log on count.</value>
            [DataMember]
            private int? _LogOnCount { get; set; }
            /// <summary>
            /// Gets or sets the _ sort code.
            /// </summary>
            /// <value>The _ sort code.</value>
            [DataMember]
            private int? _SortCode { get; set; }
            /// <summary>
            /// Gets or sets the _ delete mark.
            /// </summary>
            /// <value>The _ delete mark.</value>
            [DataMember]
            private int? _DeleteMark { get; set; }
            /// <summary>
            /// Gets or sets the _ enabled mark.
            /// </summary>
            /// <value>The _ enabled mark.</value>
            [DataMember]
            private int? _EnabledMark { get; set; }
            /// <summary>
            /// Gets or sets the _ description.
            /// </summary>
            /// <value>The _ description.</value>
            [DataMember]
            private string _Description { get; set; }
            /// <summary>
            /// Gets or sets the _ create date.
            /// </summary>
            /// <value>The _ create date.</value>
            [DataMember]
            private DateTime? _CreateDate { get; set; }
            /// <summary>
            /// Gets or sets the _ create user id.
            /// </summary>
            /// <value>The _ create user id.</value>
            [DataMember]
            private string _CreateUserId { get; set; }
            /// <summary>
            /// Gets or sets the _ name of the create user.
            /// </summary>
            /// <value>The _ name of the create user.</value>
            [DataMember]
            private string _CreateUserName { get; set; }
            /// <summary>
            /// Gets or sets the _ modify date.
            /// </summary>
            /// <value>The _ modify date.</value>
            [DataMember]
            private DateTime? _ModifyDate { get; set; }
            /// <summary>
            /// Gets or sets the _ modify user id.
            /// </summary>
            /// <value>The _ modify user id.</value>
            [DataMember]
            private string _ModifyUserId { get; set; }
            /// <summary>
            /// Gets or sets the _ name of the modify user.
            /// </summary>
            /// <value>The _ name of the modify user.</value>
            [DataMember]
            private string _ModifyUserName { get; set; }
        }
        #endregion
        #endregion
        #endregion
    }
}
