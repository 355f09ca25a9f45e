/*
 * Holds one user's profile. It is built either from values or from a data container that Save
 * wrote, and Aggregate merges another profile into it in place. Save and the data constructor
 * share one set of keys, so a key renamed in one must be renamed in the other. A missing key reads
 * back as its not-known value. After construction, only Aggregate and the three setters change a
 * profile, and none of them changes the ID.
 */
using Sticky.Utils.Data;
using UnityEngine;

namespace Sticky.Utils.Users
{
	/// <summary>
	/// A user's profile as the game knows it. Empty strings, a birth year of -1, UNKNOWN flags and a
	/// null image mean not known; Aggregate takes only what the other profile knows.
	/// </summary>
	public class User : IUser
	{
		public string ID { get; private set; }
		public string FirstName { get; private set; }
		public string LastName { get; private set; }
		public string Gender { get; private set; }
		public string AvatarURL { get; private set; }
		public string Email { get; private set; }
		public int BirthYear { get; private set; }
		public UserBoolValue IsYou { get; private set; }
		public UserBoolValue IsFriend { get; private set; }
		public UserBoolValue IsBlocked { get; private set; }
		public bool IsFakeName { get; private set; }
		public Texture2D Image { get; private set; }

		public User(string id, string firstName, string lastName, string gender, string avatarURL, string email, int birthYear, UserBoolValue isYou, UserBoolValue isFriend, UserBoolValue isBlocked, Texture2D image, bool isFakeName)
		{
			ID = id;
			FirstName = firstName;
			LastName = lastName;
			Gender = gender;
			AvatarURL = avatarURL;
			Email = email;
			BirthYear = birthYear;
			IsYou = isYou;
			IsFriend = isFriend;
			IsBlocked = isBlocked;
			Image = image;
			IsFakeName = isFakeName;
		}

		/// <summary>
		/// A user saved by Save; the image is not saved.
		/// </summary>
		public User(IDataContainer data)
			: this(data.GetString("id", string.Empty), data.GetString("firstName", string.Empty), data.GetString("lastName", string.Empty), data.GetString("gender", string.Empty), data.GetString("avatarURL", string.Empty), data.GetString("email", string.Empty), data.GetInt("birthYear", -1), (UserBoolValue)data.GetInt("isYou", (int)UserBoolValue.UNKNOWN), (UserBoolValue)data.GetInt("isFriend", (int)UserBoolValue.UNKNOWN), (UserBoolValue)data.GetInt("isBlocked", (int)UserBoolValue.UNKNOWN), null, data.GetBool("isFakeName", false))
		{
		}

		public string FullName
		{
			// A null or empty last name gives the first name alone, with no trailing space: first
			// "A" and last "" gives "A", while last "B" gives "A B".
			get { return string.IsNullOrEmpty(LastName) ? FirstName : FirstName + " " + LastName; }
		}

		/// <summary>
		/// Writes every field except Image under the keys the data constructor reads, so a profile
		/// that is saved and reloaded has a null image. It returns the container it was given.
		/// </summary>
		public IDataContainer Save(IDataContainer dataContainer)
		{
			dataContainer.Set("id", ID);
			dataContainer.Set("firstName", FirstName);
			dataContainer.Set("lastName", LastName);
			dataContainer.Set("gender", Gender);
			dataContainer.Set("avatarURL", AvatarURL);
			dataContainer.Set("email", Email);
			dataContainer.Set("birthYear", BirthYear);
			dataContainer.Set("isYou", (int)IsYou);
			dataContainer.Set("isFriend", (int)IsFriend);
			dataContainer.Set("isBlocked", (int)IsBlocked);
			dataContainer.Set("isFakeName", IsFakeName);
			return dataContainer;
		}

		/// <summary>
		/// Merges in place and keeps this ID. Each field except IsFakeName takes the other
		/// profile's value only when that value is known, so an unknown value there never clears a
		/// known one here.
		/// </summary>
		public void Aggregate(IUser user)
		{
			FirstName = Known(user.FirstName, FirstName);
			LastName = Known(user.LastName, LastName);
			Gender = Known(user.Gender, Gender);
			AvatarURL = Known(user.AvatarURL, AvatarURL);
			Email = Known(user.Email, Email);
			BirthYear = user.BirthYear == -1 ? BirthYear : user.BirthYear;
			IsYou = user.IsYou == UserBoolValue.UNKNOWN ? IsYou : user.IsYou;
			IsFriend = user.IsFriend == UserBoolValue.UNKNOWN ? IsFriend : user.IsFriend;
			IsBlocked = user.IsBlocked == UserBoolValue.UNKNOWN ? IsBlocked : user.IsBlocked;
			Image = user.Image ?? Image;
			// Copied as is, with no not-known check: a false from the other profile replaces a
			// true here.
			IsFakeName = user.IsFakeName;
		}

		public void SetIsYou(UserBoolValue isYou)
		{
			IsYou = isYou;
		}

		public void SetIsFriend(UserBoolValue isFriend)
		{
			IsFriend = isFriend;
		}

		public void SetIsBlocked(UserBoolValue isBlocked)
		{
			IsBlocked = isBlocked;
		}

		/// <summary>
		/// Null and empty both count as not known, and either one keeps the current value.
		/// </summary>
		private static string Known(string value, string current)
		{
			return string.IsNullOrEmpty(value) ? current : value;
		}
	}
}
