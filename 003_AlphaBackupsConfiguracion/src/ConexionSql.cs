/*
 * Describes one SQL Server database to back up as a configuration element: the database name, the
 * server, whether Windows authentication is used, and an optional password. Like the Access
 * connection, it raises PropertyChanged when the name changes and shows the name through ToString,
 * so both fit IConexion.
 */
using System.Configuration;
using System.ComponentModel;


namespace Alpha.Backups.Configuracion
{
    public class ConexionSql : ConfigurationElement, IConexion
    {
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        [ConfigurationProperty("nombreDb", IsRequired=true)]
        public string NombreDB
        {
			get { return (string)base["nombreDb"]; }
            set 
            { 
                base["nombreDb"] = value;
                if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("DisplayText"));
            }
        }
        
		[ConfigurationProperty("servidor", IsRequired=true)]
		public string Servidor
		{
			get { return (string)base["servidor"]; }
            set { base["servidor"] = value; }
		}

		[ConfigurationProperty("autenticacionWindows", IsRequired = true)]
		public bool AutenticacionWindows
		{
			// The attribute is required, so loading fails when it is missing instead of this
			// getter returning a default.
			get { return (bool)base["autenticacionWindows"]; }
            set { base["autenticacionWindows"] = value; }
		}

		[ConfigurationProperty("password", IsRequired = false)]
		public string Password
		{
			get { return (string)base["password"]; }
            set { base["password"] = value; }
		}

        public override string ToString()
        {
            return this.NombreDB;
        }
    }
}
