namespace MeldaRen
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        private Button btnPlay = null!;
        private Button btnStop = null!;
        private Button btnAnterior = null!;
        private Button btnSiguiente = null!;
        private Label lblRadioActual = null!;
        private Button btnLista = null!;
        private TrackBar trkVolumen = null!;
        private Button btnOpciones = null!;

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
            btnPlay = new Button();
            btnStop = new Button();
            btnAnterior = new Button();
            btnSiguiente = new Button();
            lblRadioActual = new Label();
            btnLista = new Button();
            trkVolumen = new TrackBar();
            btnOpciones = new Button();
            ((System.ComponentModel.ISupportInitialize)trkVolumen).BeginInit();
            SuspendLayout();
            // 
            // btnPlay
            // 
            btnPlay.FlatStyle = FlatStyle.Flat;
            btnPlay.Location = new Point(12, 2);
            btnPlay.Name = "btnPlay";
            btnPlay.Size = new Size(42, 23);
            btnPlay.TabIndex = 0;
            btnPlay.Text = "▶";
            btnPlay.UseVisualStyleBackColor = false;
            btnPlay.Click += btnPlay_Click;
            // 
            // btnStop
            // 
            btnStop.Location = new Point(60, 2);
            btnStop.Name = "btnStop";
            btnStop.Size = new Size(39, 23);
            btnStop.TabIndex = 1;
            btnStop.Text = "■";
            btnStop.UseVisualStyleBackColor = true;
            btnStop.Click += btnStop_Click;
            // 
            // btnAnterior
            // 
            btnAnterior.Location = new Point(105, 2);
            btnAnterior.Name = "btnAnterior";
            btnAnterior.Size = new Size(38, 23);
            btnAnterior.TabIndex = 2;
            btnAnterior.Text = "◀◀";
            btnAnterior.UseVisualStyleBackColor = true;
            btnAnterior.Click += btnAnterior_Click;
            // 
            // btnSiguiente
            // 
            btnSiguiente.Location = new Point(149, 2);
            btnSiguiente.Name = "btnSiguiente";
            btnSiguiente.Size = new Size(44, 23);
            btnSiguiente.TabIndex = 3;
            btnSiguiente.Text = "▶▶";
            btnSiguiente.UseVisualStyleBackColor = true;
            btnSiguiente.Click += btnSiguiente_Click;
            // 
            // lblRadioActual
            // 
            lblRadioActual.AutoSize = true;
            lblRadioActual.BackColor = Color.Black;
            lblRadioActual.Location = new Point(225, 6);
            lblRadioActual.Name = "lblRadioActual";
            lblRadioActual.Size = new Size(56, 15);
            lblRadioActual.TabIndex = 4;
            lblRadioActual.Text = "Sin Radio";
            // 
            // btnLista
            // 
            btnLista.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnLista.Location = new Point(451, 2);
            btnLista.Name = "btnLista";
            btnLista.Size = new Size(76, 23);
            btnLista.TabIndex = 5;
            btnLista.Text = "☷ Radios";
            btnLista.UseVisualStyleBackColor = true;
            btnLista.Click += btnLista_Click;
            // 
            // trkVolumen
            // 
            trkVolumen.Location = new Point(530, 2);
            trkVolumen.Maximum = 100;
            trkVolumen.Name = "trkVolumen";
            trkVolumen.Size = new Size(104, 45);
            trkVolumen.TabIndex = 6;
            trkVolumen.Value = 80;
            trkVolumen.Scroll += trkVolumen_Scroll;
            // 
            // btnOpciones
            // 
            btnOpciones.Location = new Point(640, 2);
            btnOpciones.Name = "btnOpciones";
            btnOpciones.Size = new Size(32, 23);
            btnOpciones.TabIndex = 7;
            btnOpciones.Text = "⚙";
            btnOpciones.UseVisualStyleBackColor = true;
            // 
            // Form1
            // 
            Font = new Font("Segoe UI", 9F);
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Black;
            ClientSize = new Size(684, 26);
            Controls.Add(btnOpciones);
            Controls.Add(trkVolumen);
            Controls.Add(btnLista);
            Controls.Add(lblRadioActual);
            Controls.Add(btnSiguiente);
            Controls.Add(btnAnterior);
            Controls.Add(btnStop);
            Controls.Add(btnPlay);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "JALNERO Radio Player";
            ((System.ComponentModel.ISupportInitialize)trkVolumen).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
