using System;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Single.Analyze.Csv;

namespace Velvevio.Utility.Content.Single.Analyze.Csv2
{
}
