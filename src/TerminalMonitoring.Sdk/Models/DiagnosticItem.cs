namespace TerminalMonitoring.Sdk.Models
{
    /// <summary>
    /// Результат одной проверки диагностики
    /// </summary>
    public class DiagnosticItem
    {
        /// <summary>
        /// Название проверки
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Статус: true — успех, false — ошибка, null — неизвестно
        /// </summary>
        public bool? Status { get; set; }
    }
}
