/*
 * Holds the SQL Server connections as a keyed collection of conexion elements, which
 * CreateNewElement builds while the section is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Configuration;

namespace Alpha.Backups.Configuracion
{
    [ConfigurationCollection(typeof(ConexionSql), AddItemName="conexion", CollectionType= ConfigurationElementCollectionType.BasicMap)]
    public class ConexionesSql : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new ConexionSql();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return (element as ConexionSql).NombreDB;
        }

        public void Add(ConexionSql conexion)
        {
            this.BaseAdd(conexion);
        }

        public void Remove(ConexionSql conexion)
        {
            // Removal goes by database name, so it removes whichever entry carries that name, not
            // necessarily the instance passed in.
            this.BaseRemove(conexion.NombreDB);
        }

        public new IEnumerator GetEnumerator()
        {
            return base.GetEnumerator();
        }
    }
}
