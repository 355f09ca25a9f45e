/*
 * Declares a user record with read-only profile fields and three-valued relationship flags, so an
 * unknown state stays distinct from false. It also offers saving into a data container, merging
 * another user into this one, and a setter for each flag.
 */
using SerializableData = Sticky.Utils.Data.SerializableData;
using UnityEngine;

namespace Sticky.Utils.Users
{
	public enum UserBoolValue
	{
		TRUE,
		FALSE,
		UNKNOWN
	}

	public interface IUser
	{
		string FirstName { get; }	
		string LastName { get; }	
		string FullName { get; }	
		string Gender { get; }
		string AvatarURL { get; }
		string ID { get; }
		string Email { get; }
		int BirthYear { get; }
		UserBoolValue IsYou { get; }
		UserBoolValue IsFriend { get; }
		UserBoolValue IsBlocked { get; }
		bool IsFakeName { get; }
		Texture2D Image { get; }

		Sticky.Utils.Data.IDataContainer Save (Sticky.Utils.Data.IDataContainer dataContainer);
		void Aggregate (IUser user);

		void SetIsYou (UserBoolValue isYou);
		void SetIsFriend (UserBoolValue isFriend);
		void SetIsBlocked (UserBoolValue isBlocked);

	}
}
