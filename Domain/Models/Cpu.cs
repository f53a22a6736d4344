using System.Collections.Generic;
using System.Linq;

namespace Sharp.Domain.Models
{
    /// <summary>
    /// The configuration of a cpu and what it records, as kept in a .shp file or in the cpu.
    /// </summary>
    public class Cpu
    {
        /// <summary>
        /// Characters in a line of the cpu's LCD.
        /// </summary>
        public const int LcdLength = 16;

        public CpuInfo Info { get; set; } = new CpuInfo();
        public List<Formula> Formulas { get; set; } = new List<Formula>();
        public Parametros Params { get; set; } = new Parametros();
        public List<string> Produtos { get; set; } = new List<string>();
        public List<string> Etapas { get; set; } = new List<string>();
        public List<string> TelaInicial { get; set; } = new List<string>();
        public List<Total> Totais { get; set; } = new List<Total>();
        public List<LogEntry> Logs { get; set; } = new List<LogEntry>();

        /// <summary>
        /// A new cpu's data: no formulas, default parameters and texts, totals at zero, no log.
        /// </summary>
        public static Cpu CreateNew()
        {
            var cpu = new Cpu { Info = new CpuInfo { Name = "Nova cpu", SourceType = CpuInfo.Type.Memory } };
            cpu.Produtos.AddRange(Enumerable.Range(1, 8).Select(i => "PRODUTO " + i));
            cpu.Etapas.AddRange(Enumerable.Range(1, 8).Select(i => "ETAPA " + i));
            cpu.TelaInicial.AddRange(new[] { "SHARPAPP", "BEM-VINDO" });
            cpu.Totais.AddRange(new[]
            {
                new Total { Category = "Ciclos", Descricao = "Ciclos completos" },
                new Total { Category = "Ciclos", Descricao = "Ciclos interrompidos" },
                new Total { Category = "Produtos", Descricao = "Produtos dosados (ml)" }
            });
            return cpu;
        }

        /// <summary>
        /// Copies the formulas, parameters and texts of source into this cpu, keeping its info,
        /// totals and log. The lists and the parameters object stay the same objects.
        /// </summary>
        public void CopyDataFrom(Cpu source)
        {
            Formulas.Clear();
            Formulas.AddRange(source.Formulas.Select(f => f.Clone()));
            Params.CopyFrom(source.Params);
            CopyTexts(Produtos, source.Produtos);
            CopyTexts(Etapas, source.Etapas);
            CopyTexts(TelaInicial, source.TelaInicial);
        }

        private static void CopyTexts(List<string> texts, List<string> source)
        {
            texts.Clear();
            texts.AddRange(source);
        }
    }
}
