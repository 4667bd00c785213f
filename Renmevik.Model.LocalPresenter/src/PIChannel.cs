/*
 * Builds channel data for a presenter item from fixed local defaults rather than fetching it.
 * Three of the Get overrides fill an empty base-class field once, with a basic record, an empty
 * extended record or a rights object, and return true. Each returns true at once when its field is
 * already set. The public-read-access check builds nothing and reports only whether that value
 * already exists.
 */
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;
using dlm = Renmevik.Model.LocalSession;
using System;
using System.ComponentModel;

namespace Renmevik.Model.LocalPresenter
{
    public class PIChannel : PresenterCommon.PIChannel
    {
        #region Constructors
        /// <summary>
        /// Create an empty PIChannel.
        /// </summary>
        internal PIChannel()
        {
        }

        /// <summary>
        /// Create a PIChannel based on ChannelBasic
        /// </summary>
        internal PIChannel(ChannelBasic channelBasic)
            : base(channelBasic)
        { }
        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Returns null on every call, so callers must handle a channel with no URL.
        /// </summary>
        public override string WebUrl
        {
            get { return null; }
        }
        #endregion Public properties

        #region PIHelper
        public override PresenterItemStateEnum State
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Always false, since the Get overrides below build their values synchronously.
        /// </summary>
        public override bool IsUpdatingData
        {
            get { return false; }
        }

        /// <summary>
        /// The name and description derive from the pool id; for id 42 the name is "Channel 42" and
        /// the description "Channel 42 (description)", with no thumbnail.
        /// </summary>
        protected override bool GetChannelBasic()
        {
            if (m_channelBasic != null)
            {
                return true;
            }

            ChannelBasic newC = new ChannelBasic();
            newC.Id = ContentReference.PoolId;
            newC.Name = "Channel " + newC.Id;
            newC.Description = newC.Name + " (description)";
            newC.Thumbnail = null;

            base.ChannelBasic = newC;
            return true;
        }

        protected override bool GetChannelExtended()
        {
            if (m_channelExtended != null)
            {
                return true;
            }

            ChannelExtended newC = new ChannelExtended();
            base.ChannelExtended = newC;
            return true;
        }

        /// <summary>
        /// Returns true only when the base class already holds a value; nothing is created here, so
        /// an unset value yields false.
        /// </summary>
        protected override bool GetHasPublicReadAccess()
        {
            if (m_hasPublicReadAccess != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every permission is set to false, so the user cannot administer, define keywords, delete
        /// matches or manage content, and is not treated as a logged-in member.
        /// </summary>
        protected override bool GetUserChannelBond()
        {
            if (m_userChannelBond != null)
            {
                return true;
            }

            UserChannelRights userChannelBond = new UserChannelRights();
            userChannelBond.CanAdmin = false;
            userChannelBond.CanDefineKeyword = false;
            userChannelBond.CanDeleteMatch = false;
            userChannelBond.CanManageContent = false;
            userChannelBond.IsLoggedInMember = false;

            base.UserChannelBond = userChannelBond;
            return true;
        }

        protected override void AddHeadlineDerived(string shareCode)
        {
            throw new NotImplementedException("PIChannel.AddHeadlineDerived");
        }
        #endregion
    }
}
