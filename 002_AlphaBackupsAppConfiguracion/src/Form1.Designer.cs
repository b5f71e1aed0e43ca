namespace Alpha.Backups.AppConfiguracion
{
    partial class Form1
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMinutosTimeout = new System.Windows.Forms.Label();
            this.txtMinutosTimeout = new System.Windows.Forms.TextBox();
            this.lblRutaArchivosBackup = new System.Windows.Forms.Label();
            this.txtRutaArchivosBackup = new System.Windows.Forms.TextBox();
            this.lblDireccionEmailDesde = new System.Windows.Forms.Label();
            this.txtDireccionEmailDesde = new System.Windows.Forms.TextBox();
            this.lblDireccionEmailErrores = new System.Windows.Forms.Label();
            this.txtDireccionEmailErrores = new System.Windows.Forms.TextBox();
            this.lblNombreEquipo = new System.Windows.Forms.Label();
            this.txtNombreEquipo = new System.Windows.Forms.TextBox();
            this.lstConexiones = new System.Windows.Forms.ListBox();
            this.cmbTipoConexion = new System.Windows.Forms.ComboBox();
            this.btnAgregar = new System.Windows.Forms.Button();
            this.btnQuitar = new System.Windows.Forms.Button();
            this.lblNombreDB = new System.Windows.Forms.Label();
            this.txtNombreDB = new System.Windows.Forms.TextBox();
            this.grpSql = new System.Windows.Forms.GroupBox();
            this.lblServidor = new System.Windows.Forms.Label();
            this.txtServidor = new System.Windows.Forms.TextBox();
            this.chkAutenticacionWindows = new System.Windows.Forms.CheckBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.grpAccess = new System.Windows.Forms.GroupBox();
            this.lblRutaArchivo = new System.Windows.Forms.Label();
            this.txtRutaArchivo = new System.Windows.Forms.TextBox();
            this.lblTipo = new System.Windows.Forms.Label();
            this.cmbTipo = new System.Windows.Forms.ComboBox();
            this.btnGuardar = new System.Windows.Forms.Button();
            this.lblEstado = new System.Windows.Forms.Label();
            this.grpSql.SuspendLayout();
            this.grpAccess.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMinutosTimeout
            // 
            this.lblMinutosTimeout.AutoSize = true;
            this.lblMinutosTimeout.Location = new System.Drawing.Point(12, 15);
            this.lblMinutosTimeout.Name = "lblMinutosTimeout";
            this.lblMinutosTimeout.Text = "Minutos de timeout";
            // 
            // txtMinutosTimeout
            // 
            this.txtMinutosTimeout.Location = new System.Drawing.Point(150, 12);
            this.txtMinutosTimeout.Name = "txtMinutosTimeout";
            this.txtMinutosTimeout.Size = new System.Drawing.Size(390, 20);
            this.txtMinutosTimeout.TabIndex = 0;
            // 
            // lblRutaArchivosBackup
            // 
            this.lblRutaArchivosBackup.AutoSize = true;
            this.lblRutaArchivosBackup.Location = new System.Drawing.Point(12, 43);
            this.lblRutaArchivosBackup.Name = "lblRutaArchivosBackup";
            this.lblRutaArchivosBackup.Text = "Ruta de los backups";
            // 
            // txtRutaArchivosBackup
            // 
            this.txtRutaArchivosBackup.Location = new System.Drawing.Point(150, 40);
            this.txtRutaArchivosBackup.Name = "txtRutaArchivosBackup";
            this.txtRutaArchivosBackup.Size = new System.Drawing.Size(390, 20);
            this.txtRutaArchivosBackup.TabIndex = 1;
            // 
            // lblDireccionEmailDesde
            // 
            this.lblDireccionEmailDesde.AutoSize = true;
            this.lblDireccionEmailDesde.Location = new System.Drawing.Point(12, 71);
            this.lblDireccionEmailDesde.Name = "lblDireccionEmailDesde";
            this.lblDireccionEmailDesde.Text = "E-mail desde";
            // 
            // txtDireccionEmailDesde
            // 
            this.txtDireccionEmailDesde.Location = new System.Drawing.Point(150, 68);
            this.txtDireccionEmailDesde.Name = "txtDireccionEmailDesde";
            this.txtDireccionEmailDesde.Size = new System.Drawing.Size(390, 20);
            this.txtDireccionEmailDesde.TabIndex = 2;
            // 
            // lblDireccionEmailErrores
            // 
            this.lblDireccionEmailErrores.AutoSize = true;
            this.lblDireccionEmailErrores.Location = new System.Drawing.Point(12, 99);
            this.lblDireccionEmailErrores.Name = "lblDireccionEmailErrores";
            this.lblDireccionEmailErrores.Text = "E-mail de errores";
            // 
            // txtDireccionEmailErrores
            // 
            this.txtDireccionEmailErrores.Location = new System.Drawing.Point(150, 96);
            this.txtDireccionEmailErrores.Name = "txtDireccionEmailErrores";
            this.txtDireccionEmailErrores.Size = new System.Drawing.Size(390, 20);
            this.txtDireccionEmailErrores.TabIndex = 3;
            // 
            // lblNombreEquipo
            // 
            this.lblNombreEquipo.AutoSize = true;
            this.lblNombreEquipo.Location = new System.Drawing.Point(12, 127);
            this.lblNombreEquipo.Name = "lblNombreEquipo";
            this.lblNombreEquipo.Text = "Nombre del equipo";
            // 
            // txtNombreEquipo
            // 
            this.txtNombreEquipo.Location = new System.Drawing.Point(150, 124);
            this.txtNombreEquipo.Name = "txtNombreEquipo";
            this.txtNombreEquipo.Size = new System.Drawing.Size(390, 20);
            this.txtNombreEquipo.TabIndex = 4;
            // 
            // lstConexiones
            // 
            this.lstConexiones.Location = new System.Drawing.Point(12, 160);
            this.lstConexiones.Name = "lstConexiones";
            this.lstConexiones.Size = new System.Drawing.Size(220, 225);
            this.lstConexiones.TabIndex = 5;
            this.lstConexiones.SelectedIndexChanged += new System.EventHandler(this.lstConexiones_SelectedIndexChanged);
            // 
            // cmbTipoConexion
            // 
            this.cmbTipoConexion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTipoConexion.Location = new System.Drawing.Point(12, 396);
            this.cmbTipoConexion.Name = "cmbTipoConexion";
            this.cmbTipoConexion.Size = new System.Drawing.Size(78, 21);
            this.cmbTipoConexion.TabIndex = 6;
            // 
            // btnAgregar
            // 
            this.btnAgregar.Location = new System.Drawing.Point(96, 395);
            this.btnAgregar.Name = "btnAgregar";
            this.btnAgregar.Size = new System.Drawing.Size(65, 23);
            this.btnAgregar.TabIndex = 7;
            this.btnAgregar.Text = "Agregar";
            this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
            // 
            // btnQuitar
            // 
            this.btnQuitar.Location = new System.Drawing.Point(167, 395);
            this.btnQuitar.Name = "btnQuitar";
            this.btnQuitar.Size = new System.Drawing.Size(65, 23);
            this.btnQuitar.TabIndex = 8;
            this.btnQuitar.Text = "Quitar";
            this.btnQuitar.Click += new System.EventHandler(this.btnQuitar_Click);
            // 
            // lblNombreDB
            // 
            this.lblNombreDB.AutoSize = true;
            this.lblNombreDB.Location = new System.Drawing.Point(240, 163);
            this.lblNombreDB.Name = "lblNombreDB";
            this.lblNombreDB.Text = "Base de datos";
            // 
            // txtNombreDB
            // 
            this.txtNombreDB.Location = new System.Drawing.Point(340, 160);
            this.txtNombreDB.Name = "txtNombreDB";
            this.txtNombreDB.Size = new System.Drawing.Size(200, 20);
            this.txtNombreDB.TabIndex = 9;
            this.txtNombreDB.TextChanged += new System.EventHandler(this.Editar);
            // 
            // grpSql
            // 
            this.grpSql.Controls.Add(this.lblServidor);
            this.grpSql.Controls.Add(this.txtServidor);
            this.grpSql.Controls.Add(this.chkAutenticacionWindows);
            this.grpSql.Controls.Add(this.lblPassword);
            this.grpSql.Controls.Add(this.txtPassword);
            this.grpSql.Location = new System.Drawing.Point(240, 190);
            this.grpSql.Name = "grpSql";
            this.grpSql.Size = new System.Drawing.Size(300, 110);
            this.grpSql.Text = "SQL Server";
            // 
            // lblServidor
            // 
            this.lblServidor.AutoSize = true;
            this.lblServidor.Location = new System.Drawing.Point(10, 25);
            this.lblServidor.Name = "lblServidor";
            this.lblServidor.Text = "Servidor";
            // 
            // txtServidor
            // 
            this.txtServidor.Location = new System.Drawing.Point(100, 22);
            this.txtServidor.Name = "txtServidor";
            this.txtServidor.Size = new System.Drawing.Size(190, 20);
            this.txtServidor.TabIndex = 10;
            this.txtServidor.TextChanged += new System.EventHandler(this.Editar);
            // 
            // chkAutenticacionWindows
            // 
            this.chkAutenticacionWindows.AutoSize = true;
            this.chkAutenticacionWindows.Location = new System.Drawing.Point(100, 50);
            this.chkAutenticacionWindows.Name = "chkAutenticacionWindows";
            this.chkAutenticacionWindows.TabIndex = 11;
            this.chkAutenticacionWindows.Text = "Autenticación de Windows";
            this.chkAutenticacionWindows.CheckedChanged += new System.EventHandler(this.Editar);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(10, 80);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(100, 77);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(190, 20);
            this.txtPassword.TabIndex = 12;
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new System.EventHandler(this.Editar);
            // 
            // grpAccess
            // 
            this.grpAccess.Controls.Add(this.lblRutaArchivo);
            this.grpAccess.Controls.Add(this.txtRutaArchivo);
            this.grpAccess.Controls.Add(this.lblTipo);
            this.grpAccess.Controls.Add(this.cmbTipo);
            this.grpAccess.Location = new System.Drawing.Point(240, 190);
            this.grpAccess.Name = "grpAccess";
            this.grpAccess.Size = new System.Drawing.Size(300, 110);
            this.grpAccess.Text = "Access";
            // 
            // lblRutaArchivo
            // 
            this.lblRutaArchivo.AutoSize = true;
            this.lblRutaArchivo.Location = new System.Drawing.Point(10, 25);
            this.lblRutaArchivo.Name = "lblRutaArchivo";
            this.lblRutaArchivo.Text = "Ruta del archivo";
            // 
            // txtRutaArchivo
            // 
            this.txtRutaArchivo.Location = new System.Drawing.Point(100, 22);
            this.txtRutaArchivo.Name = "txtRutaArchivo";
            this.txtRutaArchivo.Size = new System.Drawing.Size(190, 20);
            this.txtRutaArchivo.TabIndex = 13;
            this.txtRutaArchivo.TextChanged += new System.EventHandler(this.Editar);
            // 
            // lblTipo
            // 
            this.lblTipo.AutoSize = true;
            this.lblTipo.Location = new System.Drawing.Point(10, 53);
            this.lblTipo.Name = "lblTipo";
            this.lblTipo.Text = "Tipo";
            // 
            // cmbTipo
            // 
            this.cmbTipo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTipo.Location = new System.Drawing.Point(100, 50);
            this.cmbTipo.Name = "cmbTipo";
            this.cmbTipo.Size = new System.Drawing.Size(190, 21);
            this.cmbTipo.TabIndex = 14;
            this.cmbTipo.SelectedIndexChanged += new System.EventHandler(this.Editar);
            // 
            // btnGuardar
            // 
            this.btnGuardar.Location = new System.Drawing.Point(465, 395);
            this.btnGuardar.Name = "btnGuardar";
            this.btnGuardar.Size = new System.Drawing.Size(75, 23);
            this.btnGuardar.TabIndex = 15;
            this.btnGuardar.Text = "Guardar";
            this.btnGuardar.Click += new System.EventHandler(this.btnGuardar_Click);
            // 
            // lblEstado
            // 
            this.lblEstado.AutoSize = true;
            this.lblEstado.Location = new System.Drawing.Point(12, 430);
            this.lblEstado.Name = "lblEstado";
            this.lblEstado.Text = "";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(552, 455);
            this.Controls.Add(this.lblEstado);
            this.Controls.Add(this.btnGuardar);
            this.Controls.Add(this.grpAccess);
            this.Controls.Add(this.grpSql);
            this.Controls.Add(this.txtNombreDB);
            this.Controls.Add(this.lblNombreDB);
            this.Controls.Add(this.btnQuitar);
            this.Controls.Add(this.btnAgregar);
            this.Controls.Add(this.cmbTipoConexion);
            this.Controls.Add(this.lstConexiones);
            this.Controls.Add(this.txtNombreEquipo);
            this.Controls.Add(this.lblNombreEquipo);
            this.Controls.Add(this.txtDireccionEmailErrores);
            this.Controls.Add(this.lblDireccionEmailErrores);
            this.Controls.Add(this.txtDireccionEmailDesde);
            this.Controls.Add(this.lblDireccionEmailDesde);
            this.Controls.Add(this.txtRutaArchivosBackup);
            this.Controls.Add(this.lblRutaArchivosBackup);
            this.Controls.Add(this.txtMinutosTimeout);
            this.Controls.Add(this.lblMinutosTimeout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Configuración de Alpha Backups";
            this.grpSql.ResumeLayout(false);
            this.grpSql.PerformLayout();
            this.grpAccess.ResumeLayout(false);
            this.grpAccess.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblMinutosTimeout;
        private System.Windows.Forms.TextBox txtMinutosTimeout;
        private System.Windows.Forms.Label lblRutaArchivosBackup;
        private System.Windows.Forms.TextBox txtRutaArchivosBackup;
        private System.Windows.Forms.Label lblDireccionEmailDesde;
        private System.Windows.Forms.TextBox txtDireccionEmailDesde;
        private System.Windows.Forms.Label lblDireccionEmailErrores;
        private System.Windows.Forms.TextBox txtDireccionEmailErrores;
        private System.Windows.Forms.Label lblNombreEquipo;
        private System.Windows.Forms.TextBox txtNombreEquipo;
        private System.Windows.Forms.ListBox lstConexiones;
        private System.Windows.Forms.ComboBox cmbTipoConexion;
        private System.Windows.Forms.Button btnAgregar;
        private System.Windows.Forms.Button btnQuitar;
        private System.Windows.Forms.Label lblNombreDB;
        private System.Windows.Forms.TextBox txtNombreDB;
        private System.Windows.Forms.GroupBox grpSql;
        private System.Windows.Forms.Label lblServidor;
        private System.Windows.Forms.TextBox txtServidor;
        private System.Windows.Forms.CheckBox chkAutenticacionWindows;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.GroupBox grpAccess;
        private System.Windows.Forms.Label lblRutaArchivo;
        private System.Windows.Forms.TextBox txtRutaArchivo;
        private System.Windows.Forms.Label lblTipo;
        private System.Windows.Forms.ComboBox cmbTipo;
        private System.Windows.Forms.Button btnGuardar;
        private System.Windows.Forms.Label lblEstado;
    }
}
