/*
 * Common shape of SQL and Access connections: a database name with change notification.
 */
using System.ComponentModel;

namespace Alpha.Backups.Configuracion
{
    public interface IConexion : INotifyPropertyChanged
    {
        string NombreDB { get; set; }
    }
}
