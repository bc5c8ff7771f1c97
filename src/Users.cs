using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace P3GUITest
{
	public class UserInfo
	{
		public string ID = "";
		/// <summary>
		/// The hash that Users.GetUserPassword gives for ID + password.
		/// </summary>
		public string Password = "";
		public string Name = "";
		public string Description = "";
		public IDType Type = IDType.Operator;
	}

	/// <summary>
	/// The layout of the user file.
	/// </summary>
	public class UserFile
	{
		public bool EnableUserLogin = false;
		public bool EnableGuestLogin = false;
		public UserInfo[] Users = new UserInfo[0];
	}

	/// <summary>
	/// The users and the login settings, kept in the user file of one folder.
	/// </summary>
	public class Users
	{
		public const string AdminID = "admin";
		public const string GuestID = "guest";

		public bool EnableUserLogin = false;
		public bool EnableGuestLogin = false;

		private ArrayList users = new ArrayList();
		private string filename;

		public Users(string folder)
		{
			filename = Path.Combine(folder, "Users.xml");

			// With no file yet, login is off and there is one default administrator.
			if (!File.Exists(filename))
			{
				AddOneAdmin();
				return;
			}
			FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
			try
			{
				UserFile file = (UserFile)new XmlSerializer(typeof(UserFile)).Deserialize(fs);
				EnableUserLogin = file.EnableUserLogin;
				EnableGuestLogin = file.EnableGuestLogin;
				users.AddRange(file.Users);
			}
			finally
			{
				fs.Close();
			}
		}

		/// <summary>
		/// The list that Users keeps, so rows removed through it are gone from Users too.
		/// </summary>
		public ArrayList GetUsers()
		{
			return users;
		}

		/// <summary>
		/// Appends a new operator, whose password is its ID, and gives its index.
		/// </summary>
		public int AddNewUser()
		{
			UserInfo ui = new UserInfo();
			int n = users.Count;
			do
			{
				ui.ID = "user" + (++n);
			} while (FindDuplicate(ui.ID, -1));
			ui.Password = GetUserPassword(ui.ID + ui.ID);
			return users.Add(ui);
		}

		public int CountAdminUsers()
		{
			int count = 0;
			foreach (UserInfo ui in users)
			{
				if (ui.Type == IDType.Administrator)
					count++;
			}
			return count;
		}

		/// <summary>
		/// Appends the default administrator, whose password is its ID.
		/// </summary>
		public void AddOneAdmin()
		{
			UserInfo ui = new UserInfo();
			ui.ID = AdminID;
			ui.Password = GetUserPassword(AdminID + AdminID);
			ui.Name = "Administrator";
			ui.Description = "Default administrator";
			ui.Type = IDType.Administrator;
			users.Add(ui);
		}

		/// <summary>
		/// True when a user other than the one at index has this ID.
		/// </summary>
		public bool FindDuplicate(string id, int index)
		{
			for (int i = 0; i < users.Count; i++)
			{
				if (i != index && ((UserInfo)users[i]).ID == id)
					return true;
			}
			return false;
		}

		/// <summary>
		/// A one-way hash of the text, which is the user's ID followed by the password.
		/// </summary>
		public string GetUserPassword(string text)
		{
			byte[] hash = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(text));
			return Convert.ToBase64String(hash);
		}

		public IDType GetCategoryType(string text)
		{
			return text == "Administrator" ? IDType.Administrator : IDType.Operator;
		}

		public string GetCategoryString(IDType type)
		{
			return type.ToString();
		}

		/// <summary>
		/// Checks a login. The guest ID needs no password while guest login is on. type is set
		/// to the user's category when the login is OK.
		/// </summary>
		public UserStatus CheckUser(string id, string password, ref IDType type)
		{
			if (EnableGuestLogin && id == GuestID)
			{
				type = IDType.Guest;
				return UserStatus.OK;
			}
			foreach (UserInfo ui in users)
			{
				if (ui.ID == id)
				{
					if (ui.Password != GetUserPassword(id + password))
						return UserStatus.InvalidPassword;
					type = ui.Type;
					return UserStatus.OK;
				}
			}
			return UserStatus.UserNotFound;
		}

		/// <summary>
		/// Writes the users and both login settings to the user file.
		/// </summary>
		public void SaveUsers()
		{
			UserFile file = new UserFile();
			file.EnableUserLogin = EnableUserLogin;
			file.EnableGuestLogin = EnableGuestLogin;
			file.Users = (UserInfo[])users.ToArray(typeof(UserInfo));

			StreamWriter w = new StreamWriter(filename);
			try
			{
				new XmlSerializer(typeof(UserFile)).Serialize(w, file);
			}
			finally
			{
				w.Close();
			}
		}
	}
}
