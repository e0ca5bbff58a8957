using System;

namespace Match
{
    /// <summary>
    /// Representa un error cuando una funcionalidad no está implementada para una ciudad específica.
    /// </summary>
    public class NotImplementedForCityException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotImplementedForCityException"/> class.
        /// </summary>
        /// <param name="city">The city that triggered the exception.</param>
        public NotImplementedForCityException(City city) 
            : base("Not implemented for " + city.Id())
        { }
    }
}
