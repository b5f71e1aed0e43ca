/*
 * Describes one Access database to back up as a configuration element, with its name, file path
 * and an optional kind. All of these are stored in the element's attribute bag under the attribute
 * names shown. Setting the name raises PropertyChanged so bound views can refresh the displayed
 * text, and ToString shows the name.
 */
using System;
using System.Configuration;
using System.ComponentModel;

namespace Alpha.Backups.Configuracion
{
    [Serializable]
    public enum TipoConexionAccess
    {
        Sintia,
        Facturacion,
        Otro
    }

    public class ConexionAccess : ConfigurationElement, IConexion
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
                // Listeners are told that DisplayText changed, not NombreDB; when there is no
                // subscriber, nothing is raised.
                if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("DisplayText"));
            }
        }
        
        [ConfigurationProperty("rutaArchivo", IsRequired = true)]
        public string RutaArchivo
        {
            get { return (string)base["rutaArchivo"]; }
            set { base["rutaArchivo"] = value; }
        }

        [ConfigurationProperty("tipo", IsRequired = false, DefaultValue = TipoConexionAccess.Otro)]
        public TipoConexionAccess Tipo
        {
            get
            {
                // Without the attribute the value is its default, Otro.
                if (base["tipo"] == null)
                    return TipoConexionAccess.Otro;
                
                return (TipoConexionAccess)( base["tipo"]);
            }
            set { base["tipo"] = value; }
        }

        public override string ToString()
        {
            // Lists and other displays show the connection by its database name.
            return this.NombreDB;
        }
    }
}
