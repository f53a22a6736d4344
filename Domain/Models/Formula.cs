/*
 * A formula is a name and an ordered list of steps, each step a kind and a time in seconds. Clone
 * gives a copy with new step objects, so editing the copy leaves the cpu's formula as it was.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Sharp.Domain.Models
{
    public class Formula
    {
        public string Nome { get; set; }
        public List<Passo> Passos { get; set; } = new List<Passo>();

        public Formula Clone()
        {
            // Each step is rebuilt from Tipo and Tempo. The name string is shared, which is
            // harmless because strings can't change.
            return new Formula { Nome = Nome, Passos = Passos.Select(p => new Passo { Tipo = p.Tipo, Tempo = p.Tempo }).ToList() };
        }
    }

    public class Passo
    {
        public PassoTipo Tipo { get; set; }

        /// <summary>
        /// In seconds.
        /// </summary>
        public int Tempo { get; set; }
    }

    public enum PassoTipo
    {
        /// <summary>
        /// These Description texts are what OptionDTO shows for each step kind in lists and
        /// choices.
        /// </summary>
        [Description("Dosar produto")]
        Dosagem,
        [Description("Misturar")]
        Mistura,
        [Description("Aquecer")]
        Aquecimento,
        [Description("Aguardar")]
        Espera,
        [Description("Drenar")]
        Drenagem
    }
}
