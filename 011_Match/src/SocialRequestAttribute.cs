/*
 * Marks fields with a social request id, message and base resource amount, and scales that amount
 * by a config multiplier after Sydney is completed.
 */
using System;
using JetBrains.Annotations;

namespace Match
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SocialRequestAttribute : Attribute
    {
        public string Id { get; protected set; }
        public string Message { get; protected set; }
        public int ResourceValue { get; protected set; }

        public SocialRequestAttribute(string id, string message, int resourceValue = 0)
        {
            Id = id;
            Message = message;
            ResourceValue = resourceValue;
        }

        public int GetAdjustedResourceValue()
        {
            var isCompletedCityInSku = The.Progress.GetCityData(City.Sydney).IsCityCompleted();
            // Example: ResourceValue 10 with TokyoResourceMultiplier 3 gives 30 once Sydney is
            // completed, otherwise 10.
            return ResourceValue * (isCompletedCityInSku ? The.Config.TokyoResourceMultiplier : 1);
        }
    }
}
