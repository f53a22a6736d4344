/*
 * Holds the cpu's parameters with their defaults. Category and DisplayName group and label them
 * where they are listed, and StringLcd limits the machine name to one LCD line.
 */
using Sharp.Infra.Common;
using System.ComponentModel;

namespace Sharp.Domain.Models
{
    public class Parametros
    {
        [Category("Geral"), DisplayName("Nome da máquina"), StringLcd(Cpu.LcdLength)]
        public string NomeMaquina { get; set; } = "SHARPAPP";

        [Category("Geral"), DisplayName("Sinal sonoro")]
        public bool SinalSonoro { get; set; } = true;

        [Category("Tempos"), DisplayName("Tempo de pausa (s)")]
        public int TempoPausa { get; set; } = 30;

        [Category("Tempos"), DisplayName("Tempo de alarme (s)")]
        public int TempoAlarme { get; set; } = 10;

        public void CopyFrom(Parametros source)
        {
            // Every public property is copied by reflection, so a property added later is copied
            // with no change here.
            foreach (var property in GetType().GetProperties())
                property.SetValue(this, property.GetValue(source));
        }
    }
}
